/*
 * Walks through a list of step objects, keeping one of them shown and tracking its index. Start
 * takes the first active entry as the current step. NextStep, PrevStep and SetStep each show the
 * new object before hiding the old one. isRecycle only changes NextStep, which wraps to 0 instead
 * of stopping at the last step.
 */
using UnityEngine;

/// <summary>
/// 步骤提示
/// </summary>
public class StepCollect : MonoBehaviour
{
    public GameObject[] steps;
    GameObject m_active;
    int m_stepIndex = 0;
    public GameObject active
    {
        get
        {
            return this.m_active;
        }
    }

    public int stepIndex
    {
        get
        {
            return this.m_stepIndex;
        }
    }

    public bool isRecycle;

    void Start()
    {
        // If no step is active, m_active stays null and the index stays 0, so the first change
        // hides nothing.
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].activeSelf)
            {
                this.m_active = steps[i];
                this.m_stepIndex = i;
                break;
            }
        }
    }
    public void NextStep()
    {
        this.m_stepIndex++;
        if (this.isRecycle)
        {
            if (this.m_stepIndex >= steps.Length)
            {
                this.m_stepIndex = 0;
            }
        }
        else
        {
            // Without wrapping, the index stays on the last step and the shown object is left as
            // it is.
            if (this.m_stepIndex >= steps.Length)
            {
                this.m_stepIndex = steps.Length - 1;
                return;
            }
        }

        GameObject step = steps[this.m_stepIndex];
        step.SetActive(true);
        if (this.m_active)
        {
            this.m_active.SetActive(false);
        }
        this.m_active = step;
    }
    public void PrevStep()
    {
        this.m_stepIndex--;
        if (this.isRecycle)
        {
            // In both modes, moving back from step 0 keeps the index at 0 and changes nothing on
            // screen.
            if (this.m_stepIndex < 0)
            {
                this.m_stepIndex = 0;
                return;
            }
        }
        else
        {
            if (this.m_stepIndex < 0)
            {
                this.m_stepIndex = 0;
                return;
            }
        }

        GameObject step = steps[this.m_stepIndex];
        step.SetActive(true);
        if (this.m_active)
        {
            this.m_active.SetActive(false);
        }
        this.m_active = step;
    }
    /// <summary>
    /// 设置为某个步骤
    /// </summary>
    /// <param name="index"></param>
    public void SetStep(int index)
    {
        // The index must lie within steps. It is stored before the array is read.
        if (this.m_stepIndex == index)
            return;
        this.m_stepIndex = index;

        GameObject step = steps[this.m_stepIndex];
        step.SetActive(true);
        if (this.m_active)
        {
            this.m_active.SetActive(false);
        }
        this.m_active = step;
    }
    /// <summary>
    /// 是否全部步骤都完成了
    /// </summary>
    public bool IsOver()
    {
        // With 4 steps, index 3 gives 4 >= 4, which is true. An empty steps array also counts as
        // over.
        return this.m_stepIndex + 1 >= steps.Length || this.m_stepIndex < 0;
    }
}
