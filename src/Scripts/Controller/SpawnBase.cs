/*
 * Base for spawned scene objects. It hooks each object into GameCenter's per-frame update, where
 * the subclasses' MyBaseUpdate listeners run first and a downward raycast then finds the ground
 * for snapping and for placing the shadow. Start runs Init and then ExtraStart before it sets
 * Spawned. Only the outermost SpawnBase of a hierarchy is registered with GameCenter.
 */
using UnityEngine;
using UnityEngine.Events;

//场景中生成的物体（戴夫、僵尸、肢体）的基类：每帧更新、贴地、阴影、离镜头远时隐藏
public class SpawnBase : MonoBehaviour
{
    //每帧执行（子类把自己的更新挂在这里）
    public UnityEvent MyBaseUpdate = new UnityEvent();
    //已经Start过（对象池里取出的物体要手动Init）
    public bool Spawned;
    public Transform Mytransform;
    //不显示（死亡或回收后）
    public bool NoActive;
    //已脱离父级（被打飞的肢体）
    public bool NoParent;
    //已加入GameCenter的动态显示列表
    public bool IsAddtoMapLoad;
    //Start时在Init之后执行
    public UnityAction ExtraStart = () => { };
    public bool closeshadow;
    public bool default_close_shadow;
    public GameObject Shadow;
    //脚下的地面点（下方没有地面时为零）
    public Vector2 GroundPos;
    //最后一次找到的地面点
    public Vector2 GroundPrePos;
    //贴着地面走
    public bool IsStickGround;

    private void Start()
    {
        Init();
        ExtraStart();
        Spawned = true;
    }

    public virtual void Init()
    {
        if (Mytransform == null)
        {
            Mytransform = transform;
        }
        // Removing the handler first keeps a repeated Init, as on a reused object, from
        // subscribing twice.
        GameCenter.instance.MyUpdate -= MyBaseUpdateinvoke;
        GameCenter.instance.MyUpdate += MyBaseUpdateinvoke;
        //整个物体（僵尸和它的肢体）只加入一次
        SpawnBase father = GetFather();
        // The flag is kept on the outermost SpawnBase, so a zombie and its limbs register only
        // once.
        if (!father.IsAddtoMapLoad)
        {
            father.IsAddtoMapLoad = true;
            GameCenter.instance.AddANewActiveObj(father);
        }
        SetShadowIsShow(!closeshadow);
    }

    //每帧更新，并检测脚下的地面
    public void MyBaseUpdateinvoke()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        MyBaseUpdate.Invoke();
        // The ray starts one unit above the pivot and looks 100 units down, on layer 3 only.
        // MyBaseUpdate has already run, so its listeners see the previous frame's GroundPos.
        RaycastHit2D hit = MyTools.CreateOffsetRaycast2D(Mytransform.position, Vector2.up, Vector2.down, 100, 1 << 3, Color.blue, Color.magenta);
        GroundPos = hit ? hit.point : Vector2.zero;
        if (hit)
        {
            GroundPrePos = hit.point;
            if (IsStickGround)
            {
                Mytransform.position = new Vector3(Mytransform.position.x, hit.point.y, Mytransform.position.z);
            }
            if (Shadow != null)
            {
                // The Vector2 point becomes a Vector3 with z set to 0.
                Shadow.transform.position = hit.point;
            }
        }
    }

    //最外层的SpawnBase（肢体的僵尸）
    public SpawnBase GetFather()
    {
        SpawnBase father = this;
        // Father is overwritten at each SpawnBase parent found, so the last, outermost one wins;
        // with none found, this object is returned.
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            SpawnBase spawnBase = parent.GetComponent<SpawnBase>();
            if (spawnBase != null)
            {
                father = spawnBase;
            }
        }
        return father;
    }

    public void SetShadowIsShow(bool show)
    {
        if (Shadow != null)
        {
            Shadow.SetActive(show);
        }
    }

    private void OnDestroy()
    {
        if (GameCenter.instance != null)
        {
            GameCenter.instance.MyUpdate -= MyBaseUpdateinvoke;
        }
    }
}
