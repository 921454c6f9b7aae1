/*
 * Turns a removed shape fragment into particles that fly to the HP bar, then cleans up. Init must
 * run first: it hides the fragment, sizes the particle buffer from the fragment's area and emits
 * particles from its mesh. Update first flattens particles onto one depth and waits about a
 * second. It then turns every particle toward the target once and later kills those past it. When
 * no particles remain, it destroys itself and the fragment.
 */
using UnityEngine;

public class MoveToMoneny : MonoBehaviour
{


    //粒子系统
    private ParticleSystem par;
    //粒子数组
    private ParticleSystem.Particle[] arrPar;
    //粒子数组长度
    private int arrCount;
    //改变z轴计时
    private float flashTime;
    //目标位置
    private Vector3 _targetPos;
    //父类实例
    private RemoveEntityView parent;
    //巩固标记
    public bool isFlag = true;
    //移动速度
    public float Speed = 5f;

    void Awake()
    {
        isFlag = true;
    }

    void Start()
    {
        // Target is the HP bar point at half its max width, passed through ScreenToWorldPoint and
        // moved to the obstacle depth.
        _targetPos = BattleUIForm.HpBar.rectTransform.TransformPoint(BattleUIForm.hpMaxWidth / 2, 0, 0);
        _targetPos = Camera.main.ScreenToWorldPoint(_targetPos);
        _targetPos.z = ZCollection.ObstcaleZ;
    }
    void Update()
    {
        // flashTime is 0 only before the first Update adds time, so this z flattening runs once.
        if (flashTime == 0)
        {
            arrCount = par.GetParticles(arrPar);
            for (int i = 0; i < arrCount; i++)
            {
                arrPar[i].position = new Vector3(arrPar[i].position.x, arrPar[i].position.y, ZCollection.ObstcaleZ);
            }
            par.SetParticles(arrPar, arrCount);
        }
        //改变z轴计时
        if (flashTime <= 1)
        {
            // Returning early skips the empty check below for roughly the first second.
            flashTime += Time.deltaTime;
            return;
        }
        else
        {
            //第一次方向改变
            if (isFlag)
            {
                //关上标记，下次不再改变粒子方向
                isFlag = false;
                //停止发射粒子
                ParticleSystem.EmissionModule Em = par.emission;
                Em.enabled = false;
                if (par && par.isPlaying)
                {
                    //获取之前发射出去的粒子数
                    arrCount = par.GetParticles(arrPar);
                    //改变发射出去的粒子的方向和速度
                    for (int i = 0; i < arrCount; i++)
                    {
                        // Each particle keeps its current speed multiplied by Speed, now pointing
                        // at the target.
                        Vector3 Di = _targetPos - arrPar[i].position;
                        Di.Normalize();
                        arrPar[i].velocity = arrPar[i].velocity.magnitude * Di * Speed;
                    }
                    par.SetParticles(arrPar, arrCount);
                }
            }
            else
            {
                if (par && par.isPlaying)
                {
                    arrCount = par.GetParticles(arrPar);
                    for (int i = 0; i < arrCount; i++)
                    {
                        // Particles above the target height count as arrived and expire.
                        if (arrPar[i].position.y > _targetPos.y)
                        {
                            arrPar[i].remainingLifetime = 0;
                        }
                    }
                    par.SetParticles(arrPar, arrCount);
                }
            }
        }
        // The fragment view is destroyed together with this object once the last particle is gone.
        arrCount = par.GetParticles(arrPar);
        if (arrCount == 0)
        {
            Destroy(this.gameObject);
            Destroy(parent.gameObject);
        }
    }

    //传入父类实例去初始化
    internal void Init(RemoveEntityView parentView)
    {
        parentView.gameObject.SetActive(false);
        parent = parentView;
        par = GetComponentInChildren<ParticleSystem>();
        //计算碎片的面积
        float tempArea = iSlash.SlashMath.PolyArea(parent.ShapeComponent.OriginPoints);
        //根据碎片面积分配粒子数量
        int ParCount = (int)tempArea * 5;
        // The cast applies before the multiply: an area of 2.7 gives 2 * 5 = 10 particles, and any
        // area under 1 gives 0, which is raised to the minimum of 5.
        if (ParCount < 5)
        {
            ParCount = 5;
        }
        ParticleSystem.MainModule Ma = par.main;
        Ma.maxParticles = ParCount;
        //根据最大粒子数量确定粒子数组的长度
        arrPar = new ParticleSystem.Particle[par.main.maxParticles];
        ParticleSystem.ShapeModule Sh = par.shape;
        // Particles spawn over the fragment's mesh.
        Sh.mesh = parent.ShapeComponent.MeshFilter.sharedMesh;
    }
}
