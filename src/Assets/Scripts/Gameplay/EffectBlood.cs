/*
 * Blood effect that plays its Spine "effect" animation once and destroys itself in the first
 * Update after the "End" event. Init() leaves it where it is. Init(GameObject) makes it follow the
 * parent's descendant named "BodyCollider" every frame, with z reduced by 10, and destroys it once
 * the parent is gone.
 */
using UnityEngine;

public class EffectBlood : MonoBehaviour
{
	public GameObject parent;

	private bool isEnd;

	private bool start;

	private SkeletonAnimation skeletonAnimation;

	public void Init()
	{
		skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Event += Event;
		ForceAnimation(0, "effect");
		start = false;
	}

	public void Init(GameObject o)
	{
		parent = o;
		skeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		skeletonAnimation.state.Event += Event;
		ForceAnimation(0, "effect");
		start = true;
	}

	private void Update()
	{
		if (start)
		{
			if (parent == null)
			{
				Object.Destroy(gameObject);
				return;
			}
			transform.position = new Vector3(FindTransform(parent.transform, "BodyCollider").position.x, FindTransform(parent.transform, "BodyCollider").position.y, FindTransform(parent.transform, "BodyCollider").position.z - 10f);
			if (isEnd)
			{
				Object.Destroy(gameObject);
			}
		}
		else if (isEnd)
		{
			Object.Destroy(gameObject);
		}
	}

	private void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.ToString() == "End")
		{
			isEnd = true;
		}
	}

	public void ForceAnimation(int state, string name)
	{
		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.state.AddAnimation(0, "" + name, false, 0f);
	}

	/// <summary>
	/// Depth-first search that checks the node itself before its children and returns the first
	/// transform with the given name, or null if none matches.
	/// </summary>
	private Transform FindTransform(Transform parent, string name)
	{
		if (parent.name.Equals(name))
		{
			return parent;
		}
		foreach (Transform item in parent)
		{
			Transform transform = FindTransform(item, name);
			if (transform != null)
			{
				return transform;
			}
		}
		return null;
	}
}
