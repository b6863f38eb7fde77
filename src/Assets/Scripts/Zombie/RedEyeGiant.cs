/*
 * Drives an enemy's behaviour. 红眼巨人_AI is called repeatedly and picks one action from the
 * horizontal distance to the player, a random roll and the player's fire input. It then chains
 * Animancer clip events and GameCenter timed actions to play out the whole action.
 * Myself.isAttacking blocks any new choice until the chain reaches AttackeOver, which also clears
 * Myself.Attacked so AttackPlayer can land one hit per action. IsBlankGround runs before each
 * choice and refreshes the multipliers that stop movement at walls and ledges.
 */
using Animancer;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RedEyeGiant : MonoBehaviour
{ 
    public Zombie Myself;
    public NamedAnimancerComponent MyAnimancer;

    public List<ClipTransition> AllClipStates;
    /// <summary>
    /// Set to 0 by IsBlankGround when a wall blocks the walking side. It returns to 1 only in that
    /// method's last branch. It multiplies the charge movement in 红眼巨人_AI.
    /// </summary>
    int Horizontal_IsMove = 1;
    /// <summary>
    /// Set to 0 by IsBlankGround at a ledge on the walking side. Like Horizontal_IsMove, it returns
    /// to 1 only when nothing blocks.
    /// </summary>
    int Vertical_IsMove = 1;
    /// <summary>
    /// When false, the charge-end window and the RushAttack_Continue window deal no damage.
    /// FootAttack and the charge itself still hit.
    /// </summary>
    bool HaveWeapon = true;

    public void SethaveWeapon()
    {
        HaveWeapon = true;
    }
    public void SetNoWeapon()
    {
        HaveWeapon = false;
    }
    // Start is called before the first frame update
    void Start() 
    {

    }

    /// <summary>
    /// Ends an action. Clearing isAttacking lets 红眼巨人_AI choose again, and clearing Attacked
    /// re-arms AttackPlayer, which otherwise hits only once per action.
    /// </summary>
    public void AttackeOver()
    {
        Myself.isAttacking=false;
        Myself.Attacked = false;

    }

    /// <summary>
    /// Starts at most one action per call, and none while one is running. The checks run in this
    /// order: a distance of 10 to 20 with a 1-in-200 roll gives the charge; fire held gives Defend;
    /// a distance over 9, or facing away from the player, gives walking; a distance from 4 to 9
    /// gives a coin flip between a swing and the jump shot; 4 or closer gives FootAttack.
    /// </summary>
    public void 红眼巨人_AI()
    {
        if(!Myself.isDie && GameCenter.instance)
        {
            // Only the horizontal offset counts; any height difference is ignored.
            float dirx = GameCenter.instance.Player.mTransform.position.x - Myself.mTransform.position.x;
            float distance = MyTools.GetAbs(dirx);
            // Refreshes the wall and ledge multipliers before any movement below uses them.
            IsBlankGround();
            if(!Myself.isAttacking)
            {
                // Integer Random.Range excludes 200, so this succeeds on about 1 call in 200 while
                // in the band. On a failed roll, the later branches still run.
                if(distance>10 && distance <20 && UnityEngine.Random.Range(0,200)==1)
                {
                    Myself.isAttacking=true;
                    var clip1 = MyAnimancer.TryPlay("RushAttack_Pre", 0.3f, FadeMode.FromStart);
                    //设置时间进度为0.0%
                    GameCenter.instance.CameraShake.Shake(1);
                    MasterAudio.PlaySound3DAtVector3("巨人咆哮", Myself.mTransform.position);
                    
                    clip1.NormalizedTime=0f;
                    

                    // At the end of the wind-up the charge runs. For 0.5 s, each update tests for
                    // a hit and pushes the body. Then RushAttackEnd, a 1 s weapon-hit window, Idle
                    // and AttackeOver follow in turn.
                    clip1.Events.Add(
                        
                    1f, (() =>
                    {
                      var clip =  MyAnimancer.TryPlay("RushAttacking", 0.3f, FadeMode.FromStart);
                        GameCenter.instance.AddUpdateFunction(new TimeAction(0.5f, () =>
                      {
                          AttackPlayer();
                          // Moves opposite to WalkDirection, the same way walking does. With
                          // WalkDirection -1 and a 0.02 s frame, that is 0.6 units to the right.
                          // Either multiplier at 0 stops it at a wall or ledge.
                          Myself.mTransform.Translate((-Myself.WalkDirection) *30 * Time.deltaTime * Vector2.right * Vertical_IsMove * Horizontal_IsMove);
                          

                      }, () =>
                      {
                          var Jumpclip = MyAnimancer.TryPlay("RushAttackEnd", 0.3f, FadeMode.FromStart);
                          MasterAudio.PlaySound3DAtVector3("挥舞", Myself.Eatpos.position);
                          GameCenter.instance.CameraShake.Shake(1);
                          // The 1 s hit window opens as soon as RushAttackEnd starts, at
                          // normalized time 0, not when it ends.
                          Jumpclip.Events.Add(0, (() =>
                          {
                              GameCenter.instance.AddUpdateFunction(
                                  new TimeAction(1f, () =>
                                  {
                                      if (HaveWeapon)
                                      {
                                          AttackPlayer();

                                      }
                                  }, () =>
                                  {
                                      MyAnimancer.TryPlay("Idle", 0.3f, FadeMode.FromStart);
                                      AttackeOver();
                                  }));
                          }));
                           
                      }));
                    }));
                }
                else if(GameCenter.instance.Player.MyPlayerInput.Daifu.Fire.IsPressed() && !Myself.isAttacking)
                {
                    // Reached at any distance once the charge roll fails. TimeAction gets no
                    // per-update work here, only the completion, so the enemy holds Defend for 1 s
                    // before AttackeOver.
                    Myself.isAttacking=true;
                    MyAnimancer.TryPlay("Defend",0.1f,FadeMode.FixedSpeed);
                    GameCenter.instance.AddUpdateFunction(new TimeAction(1f,null,()=>
                    {
                        AttackeOver();
                    }));
                    
                }
                else if(distance>9 || ( Myself.WalkDirection != -(int)Mathf.Sign(dirx)))
                {
                    
                    // Faces and walks toward the player. WalkDirection becomes minus the sign of
                    // dirx, so a player 12 units to the right gives -1. The sprite flips by the
                    // sign of localScale.x, and Vector3.left times -1 moves right. Mathf.Sign(0)
                    // is 1, so a dirx of 0 also gives -1. Myself.IsMove at 0 holds the body still.
                    MyAnimancer.TryPlay("Walk",0.3f).Speed=0.5f;
                    Myself.WalkDirection =-(int)Mathf.Sign(dirx);
                    Myself.mTransform.localScale = new Vector3(Myself.WalkDirection * MyTools.GetAbs(Myself.mTransform.localScale.x),Myself.mTransform.localScale.y, Myself.mTransform.localScale.z);
                    Myself.mTransform.Translate((Vector3.left) * Time.deltaTime * Myself.WalkSpeed * Myself.WalkDirection * Myself.IsMove);
                    
                
                }
                else if(distance>4)
                {
                    // Range(0,4) yields 0 to 3, so 0 and 1 choose the swing: even odds.
                    if(UnityEngine.Random.Range(0,4)<2)
                    {
                        Myself.isAttacking=true;
                        var clip =  MyAnimancer.TryPlay("RushAttack_Continue", 0.3f, FadeMode.FromStart);
                        GameCenter.instance.CameraShake.Shake(1);
                        MasterAudio.PlaySound3DAtVector3("挥舞", Myself.Eatpos.position);
                        clip.Events.Add(
                    0, (() =>
                    {
                      // From the clip's start, each update over its duration checks the normalized
                      // time. It hits only between about 41% and 86% of the clip, and only with a
                      // weapon.
                      GameCenter.instance.AddUpdateFunction(new TimeAction(clip.Duration  , () =>
                      {
                          if(clip.NormalizedTime>=0.4092868f && clip.NormalizedTime <= 0.860961f)
                          {
                            if(HaveWeapon)
                                AttackPlayer();
                            
                          } 
                      }, null));
                    }));
                       clip.Events.Add(
                    1f, (() =>
                    {
                        AttackeOver();
                    }));
                    }
                    else
                    {
                        Myself.isAttacking=true;
                        // t is the curve parameter shared by both timed flights below. It is reset
                        // to 0 between them.
                        float t = 0;
                        Vector3 startpos = Myself.mTransform.position;
                        Vector3 beginpos = startpos;
                        // In this branch, WalkDirection points away from the player, so the jump
                        // heads 7 units away from them. The control point is 6 up and the target
                        // is 5 up.
                        Vector3 centerpos = Myself.mTransform.position + (Vector3.right*Myself.WalkDirection) * 7 +(Vector3.up) * 6 ;
                        Vector3 endpos = Myself.mTransform.position + (Vector3.right*Myself.WalkDirection) * 7 + (Vector3.up) * 5;
                       
                        
                        
                        var JumpForwordShoot = MyAnimancer.TryPlay("Jump_shoot_Pre", 0.3f, FadeMode.FromStart);

                        MasterAudio.PlaySound3DAtVector3("巨人咆哮", Myself.mTransform.position);
                        JumpForwordShoot.Events.Add(
                    1, (() =>
                    {
                        var JumpShoot = MyAnimancer.TryPlay("Jump_shooting",0.3f, FadeMode.FromStart);
                        // The event times below are normalized, so they stay tied to the same
                        // frames at double speed.
                        JumpShoot.Speed = 2f;
                        JumpShoot.Events.Add(0.45f, (() =>
                      {
                          MasterAudio.PlaySound3DAtVector3("铁棍", Myself.mTransform.position);                        
                      }));
                      JumpShoot.Events.Add(0.8f, (() =>
                      {
                          MasterAudio.PlaySound3DAtVector3("铁棍", Myself.mTransform.position);                        
                      }));
                      
                      // The two shots fire at about 55% and 91% of the clip. The events at 45% and
                      // 80% only play sounds.
                      JumpShoot.Events.Add(0.545226129f, (() =>
                      {
                          MasterAudio.PlaySound3DAtVector3("小鬼叫", Myself.mTransform.position);
                          ShootMiniGhost();
                          
                      }));
                      
                        JumpShoot.Events.Add(0.9145729f, (() =>
                      {
                          MasterAudio.PlaySound3DAtVector3("铁棍", Myself.mTransform.position); 
                          MasterAudio.PlaySound3DAtVector3("小鬼叫", Myself.mTransform.position); 
                          ShootMiniGhost();
                          
                      }));
                      // Cleared for the whole jump and set again only when Jump_Down ends.
                      Myself.IsStickGround=false;

                      GameCenter.instance.AddUpdateFunction(new TimeAction(JumpShoot.Duration,()=>
                      {
                            // A GroundPos of zero is treated as no ground found, so the landing
                            // target falls back to the last known ground position.
                            if(Myself.GroundPos==Vector2.zero)endpos = Myself.GroundPrePos;
                            Myself.mTransform.position = MyTools.GetBezierPoint(t,startpos, centerpos,endpos);
                           // Advances t so it reaches 1 after JumpShoot.Duration seconds of
                           // updates.
                           t+=Time.deltaTime/JumpShoot.Duration;
                      },()=>
                      {

                        t=0;
                        startpos = Myself.mTransform.position;
                        // This endpos only fixes the midpoint control point: one unit along
                        // WalkDirection at the starting height. The fall update below replaces
                        // endpos every frame with the detected ground.
                        endpos = beginpos.y*Vector3.up + startpos.x * Vector3.right +  Vector3.right *Myself.WalkDirection;
                        centerpos = MyTools.GetBetweenPoint(startpos,endpos,0.5f);
                        
                        var JumpFall = MyAnimancer.TryPlay("Jump_fall",0.3f, FadeMode.FromStart);

                        GameCenter.instance.AddUpdateFunction(new TimeAction(JumpFall.Duration,()=>
                      {
                          if(Myself.GroundPos==Vector2.zero)endpos = Myself.GroundPrePos;
                          else endpos = Myself.GroundPos;

                          
                            Myself.mTransform.position = MyTools.GetBezierPoint(t,startpos, centerpos,endpos);
                           t+=Time.deltaTime/JumpFall.Duration;
                      },()=>
                      {
                        // The action ends on landing. AttackeOver, the shake and ground sticking
                        // wait until Jump_Down finishes.
                        var JumpDown = MyAnimancer.TryPlay("Jump_Down",0.3f, FadeMode.FromStart);
                        JumpDown.Events.Add(
                        1f, (() =>
                        {
                            AttackeOver();
                            GameCenter.instance.CameraShake.Shake(1);
                            Myself.IsStickGround=true;
                        }));
                    }));

                      }));
                    }));
                    }
                    
                }
                else
                {
                    // Close range while facing the player. The hit window runs from about 79% of
                    // FootAttack to its end, whatever HaveWeapon is.
                    Myself.isAttacking=true;
                    var clip2 = MyAnimancer.TryPlay("FootAttack", 0.3f, FadeMode.FromStart);
                    
                    clip2.Events.Add(
                        0, (() =>
                    {
                      GameCenter.instance.AddUpdateFunction(new TimeAction(clip2.Duration  , () =>
                      {
                          if(clip2.NormalizedTime>=0.7924873f &&clip2.NormalizedTime <= 1)
                          {
                              
                            AttackPlayer();
                          }  
                      }, null));
                    }));
                    clip2.Events.Add(
                    1, (() =>
                    {
                        AttackeOver();
                    }));

                }
            }



        }
    }

    /// <summary>
    /// Plays any named sound at Eatpos, the same point used for hits, rather than at the body's
    /// position.
    /// </summary>
    public void PlaySound(string Name)
    {
        MasterAudio.PlaySound3DAtVector3(Name, Myself.Eatpos.position);
    }

    /// <summary>
    /// Casts four rays on layer 3: short side rays for walls, and 1.5-unit downward rays just
    /// outside each foot edge for ground. A WalkDirection of 1 moves left, so the left rays guard
    /// that case and the right rays guard -1.
    /// </summary>
    public void IsBlankGround()
    {
        RaycastHit2D LeftWallCheck = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position,
            new Vector2(Myself.MyOffset.LeftPosOffset, Myself.MyOffset.BodyOffset), 
            Vector2.left, 0.5f, 1 << 3, Color.blue, Color.magenta);


        RaycastHit2D RightWallCheck = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position,
            new Vector2(Myself.MyOffset.RightPosOffset, Myself.MyOffset.BodyOffset),
            Vector2.right, 0.5f, 1 << 3, Color.blue, Color.magenta);

        RaycastHit2D LeftGroundCheck = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position,
            new Vector2(Myself.MyOffset.LeftPosOffset - 0.1f, Myself.MyOffset.FootOffset), 
            Vector2.down, 1.5f, 1 << 3, Color.blue, Color.magenta);
       
        RaycastHit2D RightGroundCheck = MyTools.CreateOffsetRaycast2D(Myself.mTransform.position,
         new Vector2(Myself.MyOffset.RightPosOffset + 0.1f, Myself.MyOffset.FootOffset),
         Vector2.down, 1.5f, 1 << 3, Color.blue, Color.magenta);
        // The wall branch zeroes only the horizontal multiplier, and the ledge branches zero only
        // the vertical one. Each is restored only in the final branch.
        if ((LeftWallCheck && Myself.WalkDirection == 1) || (RightWallCheck && Myself.WalkDirection == -1))
        {
            Horizontal_IsMove = 0;
            Myself.IsMove = 0;
        }
        else if ((!LeftGroundCheck && Myself.WalkDirection == 1) )
        {
            Vertical_IsMove = 0;
            Myself.IsMove = 0;
        }
        else if ((!RightGroundCheck && Myself.WalkDirection == -1) )
        {
            Vertical_IsMove = 0;
            Myself.IsMove = 0;
        }
        else
        {
            Horizontal_IsMove = 1;
            Vertical_IsMove = 1;
            Myself.IsMove = 1;
        }
    }

    /// <summary>
    /// Fires toward the player's side and downward. With WalkDirection -1, dir is (1, -0.8), and
    /// the bullet is rotated about -38.7 degrees to match.
    /// </summary>
    public void ShootMiniGhost()
    {
        GameObject Bullet;
        Bullet =  GameCenter.instance.GetObject("小鬼僵尸_Bullet", Myself.AttackPos.position);
        Vector2 dir = Vector2.left * Myself.WalkDirection + Vector2.down * 0.8f ;

        Bullet.GetComponent<global::Bullet>().Init(dir, 30, -100, 100, -10, 1);
        Bullet.transform.rotation = Quaternion.Euler(0, 0, Vector2.SignedAngle(Vector2.right , dir));
    }

    /// <summary>
    /// Hits only if a box of size EatRange at Eatpos, turned with the body's z rotation, overlaps
    /// layer 9 and this action has not hit yet. Calling it every frame of a window therefore deals
    /// the 100 damage once.
    /// </summary>
    public void  AttackPlayer()
    {
        //判断攻击范围
        if (Physics2D.OverlapBoxAll(Myself.Eatpos.position, Myself.EatRange, Myself.mTransform.eulerAngles.z, 1 << 9).Length > 0 && !Myself.Attacked)
        {
            GameCenter.instance.Player.myhealth.Dodelta(-100);

            

            Myself.Attacked = true;
            GameCenter.instance.PutObject(GameCenter.instance.GetObject("FightActionFx", Myself.Eatpos.position),2);
            MasterAudio.PlaySound3DAtVector3("拳打", Myself.Eatpos.position);
        }
    }
}
