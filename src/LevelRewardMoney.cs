/*
 * Flies reward particles toward a target. Init stores the target's local position shifted by (50,
 * 100), the delay, the speed and a particle buffer, then sets isBegin, which gates Update. After
 * the delay, one frame stops emission and steers every live particle at the target. Later frames
 * kill particles that have passed above the target's y, and the object destroys itself once no
 * particles remain.
 */
using UnityEngine;

public class LevelRewardMoney : MonoBehaviour {
    public bool isFlag = true;

    ParticleSystem par;
    ParticleSystem.Particle[] arrPar;
    int arrCount;
    private float Speed = 5f;
    private float flashTime;
    private Vector3 _targetPos;
    GameObject obj;
    bool isBegin = false;

    private void Awake() {

    }
    void Start() {
        _targetPos.z = 0;
    }

    void Update() {
        if (!isBegin) {
            return;
        }
        if (flashTime > 0) {
            flashTime -= Time.deltaTime;
            return;
        }

        // isFlag makes the steering step run once per Init.
        if (isFlag) {
            isFlag = false;

            ParticleSystem.EmissionModule emission = par.emission;
            emission.enabled = false;
            if (par && par.isPlaying) {
                arrCount = par.GetParticles(arrPar);
                for (int i = 0; i < arrCount; i++) {
                    var dir = _targetPos - arrPar[i].position;
                    dir.Normalize();
                    // Keeps each particle's speed and multiplies it by Speed. A speed of 2 with
                    // Speed 5 gives 10 along the direction to the target.
                    arrPar[i].velocity = arrPar[i].velocity.magnitude * dir * Speed;
                }
                par.SetParticles(arrPar, arrCount);
            }
        } else {
            if (par && par.isPlaying) {
                arrCount = par.GetParticles(arrPar);
                for (int i = 0; i < arrCount; i++) {
                    // A particle counts as arrived once its y passes the target's y.
                    if (arrPar[i].position.y > _targetPos.y) {
                        arrPar[i].remainingLifetime = 0;
                    }
                }
                par.SetParticles(arrPar, arrCount);
            }
        }
        arrCount = par.GetParticles(arrPar);
        if (arrCount == 0) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// After a disable the object stays idle until Init runs again.
    /// </summary>
    private void OnDisable() {
        isFlag = false;
        isBegin = false;
    }

    internal void Init(GameObject target, float delayTime, float speed) {
        isFlag = true;
        flashTime = delayTime;
        _targetPos = target.transform.localPosition + new Vector3(50, 100, 0); _targetPos.z = 0;
        Speed = speed;
        par = GetComponentInChildren<ParticleSystem>();
        // The buffer holds main.maxParticles entries, so GetParticles can return every live
        // particle.
        arrPar = new ParticleSystem.Particle[par.main.maxParticles];
        isBegin = true;
    }
}
