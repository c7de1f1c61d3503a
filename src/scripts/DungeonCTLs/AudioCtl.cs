/*
 * Plays one-shot sounds at the main camera by spawning an audio prefab through GV.cPrefabCtl and
 * destroying it when the clip ends. Volume is the global sound setting plus the call's offset plus
 * DefVolAdd. Each Play method returns early during shutdown or in a game status it does not allow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioCtl : MonoBehaviour {
	public AudioClip aStart;
	public AudioClip aDeath;
	public AudioClip[] aAnother;
	public float DefVolAdd;


	public void PlayAnother(float VolAdd = 0.2f, int PlayIdx = 0)
	{
		if (GV.isShuttingDown) {return;}
		// Unlike the other two, this one also plays while paused.
		if (GV.GameStatus != tStatus.run && GV.GameStatus != tStatus.SceneWorldsRun && GV.GameStatus != tStatus.pause) {return;}
		Vector3 pos1 = Camera.main.transform.position;
		if (aAnother[PlayIdx] != null) {
			StartCoroutine(PlayAudioClip(aAnother[PlayIdx],pos1, GV.vSaveGlobal.VolumeSound+VolAdd + DefVolAdd));
		}
	}
	public void PlayStart(float VolAdd = 0.2f)
	{
		if (GV.isShuttingDown) {return;}
		if (GV.GameStatus != tStatus.run && GV.GameStatus != tStatus.SceneWorldsRun) {return;}
		Vector3 pos1 = Camera.main.transform.position;
		if (aStart != null) {
			StartCoroutine(PlayAudioClip(aStart,pos1, GV.vSaveGlobal.VolumeSound+VolAdd + DefVolAdd));
		}
	}
	public void PlayDeath(float VolAdd = 0.2f)
	{
		if (GV.isShuttingDown) {return;}
		if (GV.GameStatus != tStatus.run) {return;}
		Vector3 pos1 = Camera.main.transform.position;
		if (aDeath != null) {
			StartCoroutine(PlayAudioClip(aDeath,pos1, GV.vSaveGlobal.VolumeSound+VolAdd + DefVolAdd));
		}
	}
	IEnumerator PlayAudioClip(AudioClip clip, Vector3 pos1, float volume)
	{
		// LastClip is shared through GV.cPrefabCtl, so playing the same clip again straight after
		// is delayed by 0.02 to 0.06 s and the copies do not start at once.
		if (clip == GV.cPrefabCtl.LastClip) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f,0.06f));
		}
		GV.cPrefabCtl.LastClip = clip;
		GV.iCntSounds += 1;
		GameObject go;
		go = GV.cPrefabCtl.SpawnObj(GV.cPrefabCtl.AudioPrefab, pos1, Quaternion.identity, Vector3.one, null);
		go.transform.position = pos1;
		AudioSource source = go.GetComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.Play ();
		go.GetComponent<DestroyAfter>().DestrAfter(clip.length);
		yield return new WaitForSeconds (0f);
	}
}
