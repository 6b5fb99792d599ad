/*
 * Parks the animation clip at startFrame with speed zero when the object starts.
 */
using UnityEngine;

public class AnimatedTrainController: MonoBehaviour
{
	public float startFrame ;
	public float startSpeed = 0.2f ;

	void  Start ()
	{
		Animation anim = GetComponent<Animation> ();
		anim[anim.clip.name].time = startFrame ;
		anim[anim.clip.name].speed = 0 ;

	}
}
