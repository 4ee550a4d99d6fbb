/*
 * Animates the photo scene's three characters and sets its background sprite. Init picks the
 * sprite from the cache by GameManager's pb key and seeds a random start for jasmine's take
 * animation. PhotoRandomAnim then cycles jasmine through four take clips and gives the other two
 * random poses, while PlayDefaultAnim fires their breathing trigger.
 */
using System;
using Mg;
using UnityEngine;

public class PhotoViewController : MonoBehaviour
{
    public SpriteRenderer pb;

    public Transform jasmine;

    public Transform dora;

    public Transform nicki;

    private int m_jasmineAnimIndex;

    public void Init()
    {
        this.pb.sprite = BasePageManager.cacheSprite[GameManager.Instance.pb];
        this.m_jasmineAnimIndex = UnityEngine.Random.Range(1, 5);
    }

    public void PhotoRandomAnim()
    {
        // The int Range(1, 5) gives 1 to 4, and the increment wraps 4 to 1, so a start of 3 plays
        // 4, then 1, 2 and so on. Range(1, 4) for the poses gives 1 to 3.
        this.m_jasmineAnimIndex++;
        if (this.m_jasmineAnimIndex > 4)
        {
            this.m_jasmineAnimIndex = 1;
        }
        this.jasmine.GetComponentInChildren<Animator>().Play("jasmine_phototake_" + this.m_jasmineAnimIndex);
        this.dora.GetComponentInChildren<Animator>().Play("dora_pose" + UnityEngine.Random.Range(1, 4));
        this.nicki.GetComponentInChildren<Animator>().Play("nicik_pose" + UnityEngine.Random.Range(1, 4));
    }

    public void PlayDefaultAnim()
    {
        this.jasmine.GetComponentInChildren<Animator>().SetTrigger("BreathTrigger");
        this.dora.GetComponentInChildren<Animator>().SetTrigger("BreathTrigger");
        this.nicki.GetComponentInChildren<Animator>().SetTrigger("BreathTrigger");
    }
}
