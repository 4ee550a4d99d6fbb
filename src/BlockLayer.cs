/*
 * Puts a blocking overlay prefab on screen and removes it again. The most recently started layer
 * is kept in a static field, and Remove acts on that field.
 */
using UnityEngine;

public class BlockLayer : MonoBehaviour
{
    private static BlockLayer m_instance;
    void Start()
    {
        m_instance = this;
    }

    public static void Show(string name = "BlockLayer")
    {
        Instantiate(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0)
    {
        if(m_instance)
        {
            if(delay > .0f)
            {
                // Invoke looks the method up by name, so renaming Dispose breaks delayed removal.
                m_instance.Invoke("Dispose",delay);
            }
            else
            {
                m_instance.Dispose();   
            }         
        }
    }

    public void Dispose()
    {
        Destroy(gameObject);
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
