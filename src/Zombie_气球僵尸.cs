/*
 * Adds balloon behaviour on top of a Zombie. Awake appends a random upward shift of 0 to 49 units
 * to the zombie's ExtraInit, and OnEnable reattaches and shows the balloon and clears the fall
 * flags. 气球僵尸AI refreshes the zombie's EatTargets through LookPlayer and sets isAttacking from
 * them. When it isn't attacking, it flies straight at the player at 5 units per second. 落下 pops
 * the balloon once and drops the body to the ground, after which movement stays horizontal.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Zombie_气球僵尸 : MonoBehaviour
{
	[SerializeField]
	private Zombie Myself;

	private List<bool> Judge;

	public NormalAnimation Ball;

	private Vector2 WalkDirection;

	private int actionlevel;

	/// <summary>
	/// True while the drop tween runs, during which the AI skips movement.
	/// </summary>
	private bool falling;

	/// <summary>
	/// Set once landed, and it zeroes the vertical part of WalkDirection.
	/// </summary>
	private bool falled;

	private void Awake()
	{
		Myself.ExtraInit += () =>
		{
			transform.position += Vector3.up * UnityEngine.Random.Range(0, 50);
		};
	}
	public void 气球僵尸AI()
	{
		LookPlayer();
		if (falling)
		{
			return;
		}
		if (Myself.EatTargets.Length != 0)
		{
			if (!Myself.isAttacking)
			{
				Myself.GetAnimator().SetBool("Eat", true);
			}
			Myself.isAttacking = true;
		}
		else
		{
			Myself.isAttacking = false;
		}
		// Uses full 2D distance, not just x, with a stop radius of 2.
		if (GameCenter.instance && !Myself.isAttacking && MyTools.GetAbs(Vector2.Distance(GameCenter.instance.Player.transform.position, transform.position)) > 2f)
		{
			int faceDirection = -(int)Mathf.Sign(GameCenter.instance.Player.transform.position.x - transform.position.x);
			WalkDirection = (GameCenter.instance.Player.transform.position - transform.position).normalized;
			if (falled)
			{
				WalkDirection.y = 0f;
			}
			transform.localScale = new Vector3(MyTools.GetAbs(transform.localScale.x) * faceDirection, transform.localScale.y, transform.localScale.z);
			transform.Translate(Time.deltaTime * 5f * WalkDirection);
		}
	}
	public void setattacking()
	{
		Myself.isAttacking = true;

	}
	public void LookPlayer()
	{
		if (GameCenter.instance)
		{
			Myself.EatTargets = Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, 0f, 512);
		}
	}

	private void OnEnable()
	{
		Ball.transform.parent = Myself.mTransform;
		Ball.transform.localPosition = new Vector3(0.050001144f, 4.98f, 0.27499056f);
		Ball.gameObject.SetActive(true);
		falling = false;
		falled = false;
	}
	public void 落下()
	{
		// Runs once per enable: both flags block a second pop until OnEnable resets them.
		if (!falling && !falled)
		{
			Ball.transform.parent = null;
			Ball.Play();
			MasterAudio.PlaySound3DAtVector3("气球爆", transform.position);
			falling = true;
			// Casts straight down 100 units from the body. On a hit it tweens to the hit point in
			// 1 s, otherwise it falls 70 units over 6 s.
			RaycastHit2D raycastHit2D = MyTools.CreateOffsetRaycast2D(transform.position, Vector2.zero, Vector2.down, 100f, 8, Color.red, Color.green);
			if (raycastHit2D)
			{
				transform.DOMoveY(raycastHit2D.point.y, 1f).SetEase(Ease.InSine).OnComplete(delegate
				{
					falling = false;
					falled = true;
				});
				return;
			}
			transform.DOMoveY(transform.position.y - 70f, 6f).SetEase(Ease.InSine).OnComplete(delegate
			{
				falling = false;
				falled = true;
			});
		}
	}
}
