/*
 * Plays one clip from the clips array chosen by the float playIndex, which animation keys or the
 * OnAudio message set. Start applies the first index. Update switches clips only when playIndex
 * sits exactly on a whole number different from the current one. Each switch reports the new index
 * through onChanage. StopAudio and ResumeAudio share a paused flag, so a clip switched in while
 * paused is assigned but not started.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(AudioSource))]
public class AnimationAudios : MonoBehaviour {
	public AudioClip[] clips;
	private AudioSource m_audioSource;
	private int m_currIndex;
	private bool m_isStopped;
	private bool m_cacheIsPlay;
	public float playIndex = -1;
	public Action<int> onChanage;
	
	void Awake() {
		m_audioSource = GetComponent<AudioSource>();
		m_audioSource.playOnAwake = false;
	}
	// Use this for initialization
	void Start() {
		m_currIndex = Mathf.RoundToInt(playIndex);
		if(m_currIndex == -1)
			m_audioSource.Stop();
		else {
			if(m_currIndex < clips.Length) {
				m_audioSource.clip = clips[m_currIndex];
				m_audioSource.Play();
			}
			if(onChanage != null)
				onChanage(m_currIndex);
		}
	}
	
	// Update is called once per frame
	void Update() {
		int index = Mathf.RoundToInt(playIndex);
		// Fractional values are ignored: 1.5 rounds to 2, but 2 != 1.5, so keys interpolating
		// between 1 and 2 trigger nothing until playIndex reaches exactly 2.
		if(index == playIndex && m_currIndex != index) {
			if(index == -1) {
				m_audioSource.Stop();
			} else {
				if(index < clips.Length) {
					m_audioSource.clip = clips[index];
					// 当前没有暂停则播放
					if(!m_isStopped)
						m_audioSource.Play();
				}
			}
			m_currIndex = index;
			if(onChanage != null)
				onChanage(m_currIndex);
		}
	}
	public void StopAudio() {
		// Remembered on the first stop so ResumeAudio restarts only a clip that was playing when
		// paused.
		if(!m_isStopped)
			m_cacheIsPlay = m_audioSource.isPlaying;
		m_isStopped = true;
		if(m_audioSource.isPlaying)
			m_audioSource.Pause();
	}
	public void ResumeAudio() {
		m_isStopped = false;
		if(m_cacheIsPlay)
			m_audioSource.Play();
	}
	void OnAudio(int i) {
		playIndex = i;
	}
}
