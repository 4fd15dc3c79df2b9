/*
 * Deactivates its own GameObject 0.05 seconds after each time it is enabled.
 */
using UnityEngine;

public class Animation_TurnOffAfterTime : MonoBehaviour {



	void OnEnable() {

		Invoke ("TurnOff",0.05f);

	}

	void TurnOff() {

		gameObject.SetActive(false);

	}
}
