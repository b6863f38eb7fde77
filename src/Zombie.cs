/*
 * Drives one enemy body made of a list of limbs. Awake caches the animator, the transform and each
 * limb's starting pose, and adds a listener to MyBaseUpdate that calls MyUpdate, which runs
 * whatever AI method is wired into MY_AI. The AI methods turn the body toward the player and walk
 * it while IsBlankGround allows. Near the player they start an eat state, and the EatTargets that
 * EatPlayer stores are later read by EatPlayerDodelta to damage the player. Limb hits arrive
 * through SetDisconnect, which counts a lost foot or calls CompleteDie to turn every active limb
 * into a loose physics body, award sun and maybe drop a tool. Init clears the shared flags so the
 * instance can run again.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;


public class Zombie : SpawnBase
{
	/// <summary>
	/// Invoked by CompleteDie and then set to null, so each assigned handler runs for one death
	/// only.
	/// </summary>
	public UnityAction ondieadditive;
	/// <summary>
	/// Flat bonus added to the random sun reward in CompleteDie.
	/// </summary>
	public int ExternSun;

	public SelfOffset MyOffset;

	public Transform Eatpos;



	public Transform mTransform;

	private Animator Myanimator;


	public HitType hittype;

	public float ExternHealth = -1f;

	public string Default_AnimationName = "Walk";
	public Vector2 EatRange = new Vector2(1f, 0.5f);
	public float EatDamage = 100f;

	public float WalkSpeed = 0.5f;

	/// <summary>
	/// Either +1 or -1, set to minus the sign of (player x - own x). Translate multiplies
	/// Vector3.left by it, so +1 moves left, toward a player on the left.
	/// </summary>
	public int WalkDirection = 1;

	public List<limbs> AllBodies;

	public bool isDie;

	public UnityAction ExtraInit = delegate { };

	/// <summary>
	/// Count of feet lost, raised through FootOver.
	/// </summary>
	private int footover;

	public Transform AttackPos;

	public UnityEvent MY_AI;
	public UnityEvent additti;

	/// <summary>
	/// Movement multiplier of 0 or 1, written by IsBlankGround just before each Translate.
	/// </summary>
	public int IsMove = 1;

	/// <summary>
	/// Any assignment, true or false, has the same effect: it leaves GameCenter's update, resets to
	/// the default clip and freezes the animator.
	/// </summary>
	public bool Stop
	{
		set
		{
			GameCenter.instance.MyUpdate -= MyBaseUpdateinvoke;
			Myanimator.Play(Default_AnimationName);
			Myanimator.enabled = false;
		}
	}
	public Animator GetAnimator()
	{
		return Myanimator;
	}
	public bool Die()
	{
		return isDie;
	}
	private float nowDistance_x;

	private float nowDistance_y;
	private float Defalut_WalkSpeed;
	/// <summary>
	/// Only the step that reaches exactly 1 switches to the lying walk, fires additti and sets
	/// WalkSpeed to 0.7. A second foot only raises the count.
	/// </summary>
	private int FootOver
	{
		get { return footover; }
		set
		{
			footover = value;
			if (footover == 1)
			{
				Myanimator.Play("liewalkpre");


				additti.Invoke();
				WalkSpeed = 0.7f;
			}
		}
	}

	/// <summary>
	/// Waits the given scaled-time seconds, then runs action. It only runs if started as a
	/// coroutine.
	/// </summary>
	private IEnumerator 延迟执行(float time, UnityAction action)
	{
		yield return new WaitForSeconds(time);
		action();
	}
	/// <summary>
	/// Does nothing after death. Head or body loss kills at once, with a 70% chance of a sound.
	/// Each foot raises FootOver. Other body types are ignored.
	/// </summary>
	public void SetDisconnect(BodyType bodytype, Vector2 direction)
	{
		if (isDie)
			return;
		switch (bodytype)
		{
			case BodyType.Head:
				if (UnityEngine.Random.Range(0f, 1f) < 0.7f)
				{
					MasterAudio.PlaySound3DAtVector3("爆开", mTransform.position);
				}
				CompleteDie(direction);
				break;
			case BodyType.Body:
				if (UnityEngine.Random.Range(0f, 1f) < 0.7f)
				{
					MasterAudio.PlaySound3DAtVector3("身体死亡", mTransform.position);
				}
				CompleteDie(direction);
				break;
			case BodyType.Foot1:
			case BodyType.Foot2:
				FootOver++;
				break;
		}
	}

	public void Awake()
	{
		Myanimator = GetComponent<Animator>();
		mTransform = GetComponent<Transform>();
		Defalut_WalkSpeed = WalkSpeed;
		MyBaseUpdate.AddListener(() => { MyUpdate(); });
		// Records each limb's local position, rotation and scale before anything moves it.
		foreach (var item in AllBodies)
		{
			item.Default_LocalTransform =
			new Default_transform(item.transform.localPosition, item.transform.localRotation, item.transform.localScale);

		}
	}
	void AddHealth(limbs limb, float deltahealth)
	{
		limb.GetHealth.CurrentHealth += deltahealth;
	}
	/// <summary>
	/// Only limbs whose GameObjects are still active are recovered.
	/// </summary>
	public void BodyRecovery()
	{
		GameCenter.instance.RemoveActiveObj(GetFather());
		NoActive = true;
		foreach (var item in AllBodies)
		{
			if (item.gameObject.activeSelf)
				item.BodyRecovery();
		}
	}
	/// <summary>
	/// Swaps limb 3 out for limb 4, so AllBodies needs at least five entries. Limb 4 is shown only
	/// if it is neither broken nor inactive.
	/// </summary>
	public void 出手()
	{

		if (!AllBodies[4].IsBreak && !AllBodies[4].NoActive)
			AllBodies[4].gameObject.SetActive(true);
		AllBodies[3].gameObject.SetActive(false);
	}
	public void 收手()
	{

		if (!AllBodies[3].IsBreak && !AllBodies[3].NoActive)
			AllBodies[3].gameObject.SetActive(true);
		AllBodies[4].gameObject.SetActive(false);
	}
	/// <summary>
	/// Only limbs whose GameObjects are active get Init. ExtraInit runs before base.Init.
	/// </summary>
	public override void Init()
	{
		foreach (var item in AllBodies)
		{
			if (item.gameObject.activeSelf)
				item.Init();
		}

		closeshadow = default_close_shadow;
		NoActive = false;
		isDie = false;
		Myanimator.enabled = true;
		WalkSpeed = Defalut_WalkSpeed;

		isAttacking = false;
		Attacked = false;
		// Writes the field, not FootOver, so resetting does not trigger the lying-walk setter.
		footover = 0;
		ExtraInit();
		base.Init();
	}


	private void MyUpdate()
	{
		// Counts only listeners set in the inspector, so listeners added at runtime alone never
		// run.
		if (MY_AI.GetPersistentEventCount() > 0)
			MY_AI.Invoke();


	}
	Tweener repel;
	/// <summary>
	/// Kills any running knockback tween so two tweens don't fight over x. It pushes along the sign
	/// of localScale.x: with a negative scale and force 1, x goes from 5 to 4 over 0.3 s.
	/// </summary>
	public void Repel(float force)
	{
		if (repel != null)
			repel.Kill();
		repel = mTransform.DOMoveX(mTransform.position.x + Mathf.Sign(mTransform.localScale.x) * force, 0.3f);
	}
	/// <summary>
	/// Checks for an eat target every frame, then walks only when not attacking and more than 2
	/// units from the player along x.
	/// </summary>
	public void 普通僵尸AI()
	{
		if (isDie || GameCenter.instance == null)
			return;
		EatPlayer();
		var offset = GameCenter.instance.Player.mTransform.position.x - mTransform.position.x;
		if (!isAttacking && MyTools.GetAbs(offset) > 2f)
		{
			WalkDirection = -(int)Mathf.Sign(offset);
			mTransform.localScale = new Vector3(WalkDirection * MyTools.GetAbs(mTransform.localScale.x), mTransform.localScale.y, mTransform.localScale.z);

			Myanimator.SetBool("Eat", false);



			// Speed falls with distance as 1 - clamp(d/25, 0, 1). At d = 5 it is 0.8, and at 25 or
			// more it is 0. A nonzero UseSpeed field replaces it.
			var UseSpeed = 1f - Mathf.Clamp(MyTools.GetAbs(GameCenter.instance.Player.mTransform.position.x - mTransform.position.x) / 25, 0f, 1f);
			if (this.UseSpeed != 0)
				UseSpeed = this.UseSpeed;
			IsBlankGround();
			mTransform.Translate(Vector3.left * Time.deltaTime * WalkSpeed * WalkDirection * UseSpeed * IsMove);
			Myanimator.SetFloat("Move", UseSpeed);
		}
	}
	public float UseSpeed;

	/// <summary>
	/// Same walk as 普通僵尸AI, but it stops at 7 units and never calls EatPlayer. Once within range it
	/// sets isAttacking itself, and only OverWaveStick clears it.
	/// </summary>
	public void 撑杆僵尸AI()
	{
		if (isDie || GameCenter.instance == null)
			return;

		var offset = GameCenter.instance.Player.mTransform.position.x - mTransform.position.x;
		if (!isAttacking && MyTools.GetAbs(offset) > 7)
		{
			WalkDirection = -(int)Mathf.Sign(offset);
			mTransform.localScale = new Vector3(WalkDirection * MyTools.GetAbs(mTransform.localScale.x), mTransform.localScale.y, mTransform.localScale.z);



			var UseSpeed = 1f - Mathf.Clamp(MyTools.GetAbs(GameCenter.instance.Player.mTransform.position.x - mTransform.position.x) / 25, 0f, 1f);
			if (this.UseSpeed != 0)
				UseSpeed = this.UseSpeed;
			IsBlankGround();
			mTransform.Translate(Vector3.left * Time.deltaTime * WalkSpeed * WalkDirection * UseSpeed * IsMove);
			if (footover >= 1)
			{
				Myanimator.Play("lieWalk", 0, 0);
			}
			else
				Myanimator.Play("Walk");
		}
		else if (!isAttacking)
		{
			isAttacking = true;
			WalkDirection = -(int)Mathf.Sign(offset);
			mTransform.localScale = new Vector3(WalkDirection * MyTools.GetAbs(mTransform.localScale.x), mTransform.localScale.y, mTransform.localScale.z);
			if (footover >= 1)
			{
				Myanimator.Play("LieEat", 0, 0);
			}
			else
				Myanimator.Play($"Eat{UnityEngine.Random.Range(1, 3)}", 0, 0);
		}


	}
	/// <summary>
	/// Casts one side ray each way at body height and one down ray just outside each foot, all 0.5
	/// long with mask 8. A left hit or no floor under the left foot stops only when WalkDirection
	/// is -1. The right side stops only when it is +1.
	/// </summary>
	public void IsBlankGround()
	{
		var left = MyTools.CreateOffsetRaycast2D(mTransform.position, new Vector2(MyOffset.LeftPosOffset, 0.5f + MyOffset.BodyOffset), Vector2.left, 0.5f, 8, Color.red, Color.green);
		var right = MyTools.CreateOffsetRaycast2D(mTransform.position, new Vector2(MyOffset.RightPosOffset, 0.5f + MyOffset.BodyOffset), Vector2.right, 0.5f, 8, Color.red, Color.green);



		var down1 = MyTools.CreateOffsetRaycast2D(mTransform.position, new Vector2(MyOffset.LeftPosOffset - 0.1f, MyOffset.FootOffset), Vector2.down, 0.5f, 8, Color.red, Color.green);
		var down2 = MyTools.CreateOffsetRaycast2D(mTransform.position, new Vector2(MyOffset.RightPosOffset + 0.1f, MyOffset.FootOffset), Vector2.down, 0.5f, 8, Color.red, Color.green);
		if (left || !down1)
			if (WalkDirection == -1)
			{
				IsMove = 0;
				return;
			}
		if (right || !down2)
			if (WalkDirection == 1)
			{
				IsMove = 0;
				return;
			}

		IsMove = 1;
	}

	public Collider2D[] EatTargets;
	public bool isAttacking;
	public bool Attacked;

	/// <summary>
	/// Overlap box at Eatpos with mask 512. Attacked latches on the first detection, so the Random
	/// blend and the Eat bool are set once until OverWaveStick clears both flags.
	/// </summary>
	public void EatPlayer()
	{
		EatTargets = Physics2D.OverlapBoxAll(Eatpos.position, EatRange, 0, 512);
		if (EatTargets.Length != 0)
		{
			if (Attacked)
				return;
			if (!isAttacking)
				Myanimator.SetFloat("Random", UnityEngine.Random.Range(0f, 1f));
			Myanimator.SetBool("Eat", true);
			isAttacking = true;
			Attacked = true;
		}
	}

	public void OverWaveStick()
	{
		Attacked = false;
		isAttacking = false;

	}

	/// <summary>
	/// Uses the EatTargets stored by the most recent overlap. After death it freezes the animator
	/// on the default clip instead of dealing damage.
	/// </summary>
	public void EatPlayerDodelta()
	{
		if (EatTargets.Length != 0 && !isDie)
		{
			GameCenter.instance.Player.myhealth.Dodelta(EatDamage);
		}
		else if (isDie)
		{
			Myanimator.Play(Default_AnimationName);
			Myanimator.enabled = false;
		}
	}
	private void OnDrawGizmosSelected()
	{

		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(Eatpos.position, EatRange);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(mTransform.position + new Vector3(MyOffset.LeftPosOffset, MyOffset.FootOffset), 0.1f);
		Gizmos.DrawWireSphere(mTransform.position + new Vector3(MyOffset.RightPosOffset, MyOffset.FootOffset), 0.1f);
	}
	public void CompleteDie(Vector2 direction)
	{
		// Fires on every call, including repeats after death, because it comes before the isDie
		// guard.
		additti.Invoke();

		if (isDie)
			return;
		// Sun is a roll of 1 to 3 times MomentKill (at least 1), plus ExternSun. With MomentKill 2
		// and a roll of 3, that gives 6 + ExternSun.
		GameCenter.instance.Player.AddSunAmount(UnityEngine.Random.Range(1, 4) * Mathf.Clamp(GameCenter.instance.MomentKill, 1, 10000) + ExternSun);
		// Drop chance is 1 in clamp(6 - MomentKill, 1, 6): 1/6 at 0 kills, 1/3 at 3, and certain
		// from 5 on.
		if (UnityEngine.Random.Range(0, Mathf.Clamp(6 - GameCenter.instance.MomentKill, 1, 6)) == 0)
		{
			if (!GameCenter.instance.Set_Infinit_Mode)
				GameCenter.instance.SpawnATool(mTransform.position, (ToolsType)UnityEngine.Random.Range(1, 4)).GetComponent<道具>().Init();
			else
				GameCenter.instance.SpawnATool(mTransform.position, (ToolsType)UnityEngine.Random.Range(4, 7)).GetComponent<道具>().Init();


		}
		foreach (var item in AllBodies)
		{
			if (item.gameObject.activeSelf)
			{


				var offline = item.GetComponent<limbs>();
				item.gameObject.layer = 10;
				if (item == null)
				{
					print("child");
				}
				// Limbs without a Skin are tinted red, while those with one have it hidden.
				if (item.Skin == null)
					item.GetComponent<SpriteRenderer>().color = Color.red;
				else
					item.Skin.enabled = false;
				// Dynamic with no constraints so the limb falls freely. Only unbroken limbs get
				// the launch force.
				offline.Getrigidbody2d().bodyType = RigidbodyType2D.Dynamic;
				offline.Getrigidbody2d().constraints = RigidbodyConstraints2D.None;
				if (!offline.IsBreak)
					offline.Getrigidbody2d().AddForce(direction);


				// Unparented so the limb no longer follows the body's transform.
				item.mTransform.parent = null;

				item.NoParent = true;
				foreach (var item2 in item.AllChild)
				{
					item2.enabled = false;
				}
				item.closeshadow = false;
				SetShadowIsShow(!item.closeshadow);
				item.OnDisconnect.Invoke();
			}
			else
			{
				item.gameObject.layer = 10;
			}
		}
		// MomentKill rises after the reward, so this kill's sun and drop use the old count.
		isDie = true;
		GameCenter.instance.MomentKill += 1;
		closeshadow = true;
		NoActive = true;
		ondieadditive?.Invoke();
		ondieadditive = null;
		SetShadowIsShow(!closeshadow);

	}
}
