using UnityEngine;

public class AnimationTriggers_TriggerAnimation : MonoBehaviour {

	[SerializeField]
	string[] animationToTrigger; //Assign specified animation in the IDLE animator on the object containing this script.

	Animator animator;
	bool triggered; //make sure this trigger only happens once per assignment!

	void Start() {

		animator=GetComponent<Animator>();
	}

	public void A_TriggerAnim() {

		if (triggered) {return;}

		triggered=true;

		// The int Random.Range excludes its max, so every entry can be picked; an empty array
		// throws here.
		animator.Play(animationToTrigger[Random.Range(0,animationToTrigger.Length)]);

	}

}
