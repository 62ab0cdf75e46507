/*
 * MonoBehaviour that quits the application on Escape and runs delayed callbacks. waitAndDo starts
 * a coroutine on the Static.routines instance, so that instance must exist first; the coroutine
 * waits the given seconds, then invokes the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Routines : MonoBehaviour {
	
	void Start () { }	
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	//Waits for the time in seconds to call the callback
	public static void waitAndDo(float time, Action callback) {
        Static.routines.StartCoroutine(waitAndDoRoutine(time, callback));
	}

	public static IEnumerator waitAndDoRoutine(float time, Action callback) {
		yield return new WaitForSeconds(time); 
		callback();
	}
}
