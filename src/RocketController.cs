/*
 * Moves a launched rocket forward on each physics step, with a downward drift that grows with its
 * age, and explodes it on its first collision. The explosion damages each living zombie that has a
 * collider inside the blast radius, reduced by distance. It then credits rocket or ice kills,
 * plays the matching effect, hides the rocket and destroys it two seconds later. SetValues
 * supplies speed, damage, radius and layers right after instantiation. Start runs later and sets
 * the life to 1 second, replacing the value passed to SetValues.
 */
using UnityEngine;

public class RocketController : MonoBehaviour
{

    private float _life;
    private float _speed;
    private float _damage;
    private float _lifeTime;
    private float _radius;
    private LayerMask _hitLayers;
    private bool _alive;
    [SerializeField] private bool _iceExplosion;
    [SerializeField] private MeshRenderer rocketMesh;
    [SerializeField] private ParticleSystem fireParticles;
    [SerializeField] private ParticleSystem smokeParticles;
    [SerializeField] private AnimationCurve damageCurve;
    Rigidbody m_rigidbody;
    private Collider m_collider;

    public float Damage { get => _damage; set => _damage = value; }
    /// <summary>
    /// Cached on first use; the component lookup runs again only while the cached reference is
    /// null.
    /// </summary>
    public Rigidbody rigidbody
    {
        get
        {
            if (m_rigidbody == null)
            {
                m_rigidbody = GetComponent<Rigidbody>();
            }
            return m_rigidbody;
        }
    }
    public Collider collider
    {
        get
        {
            if (m_collider == null)
            {
                m_collider = GetComponent<Collider>();
            }
            return m_collider;
        }
    }

    public void SetValues(float damage, float life, float speed, float radius, LayerMask hitLayers)
    {
        _speed = speed;
        _life = life;
        _damage = damage;
        _radius = radius;
        _hitLayers = hitLayers;

    }
    void Start()
    {
        _lifeTime = 0;
        _life = 1.0f;
        _alive = true;
    }

    private void FixedUpdate()
    {
        if (!_alive)
        {
            return;
        }

        // Inside FixedUpdate, Unity returns the fixed timestep from Time.deltaTime.
        _lifeTime += Time.deltaTime;
        // A rocket that meets nothing within its life is removed.
        if (_lifeTime >= _life) Destroy(gameObject);

        Vector3 position = transform.position + (transform.forward * _speed * Time.deltaTime);
        // Worked example: at age 0.5 s with a 0.02 s step, the rocket sinks 0.098 units that step,
        // on top of moving forward by its speed times 0.02.
        position += Vector3.down * 9.8f * _lifeTime * Time.deltaTime;

        rigidbody.MovePosition(position);
    }

    void OnCollisionEnter(Collision col)
    {
        // Only the first contact point is used as the blast centre.
        Explode(col.contacts[0].point);
    }

    void Explode(Vector3 point)
    {

        Collider[] cs = Physics.OverlapSphere(point, _radius, _hitLayers);

        foreach (var item in cs)
        {
            GameObject go = item.gameObject;
            // A zombie with several colliders in range is damaged once per collider while it lives,
            // so its kill is credited and its body thrown once.
            if (go.gameObject.tag == "Enemy")
            {
                ZombieController zc = go.GetComponentInParent<ZombieController>();
                if (zc && !zc.isDead())
                {
                    var closestPoint = item.ClosestPointOnBounds(point);
                    var distance = Vector3.Distance(point, closestPoint);

                    // Damage falls off linearly from full at the centre to zero at the edge; with
                    // damage 100 and radius 5, a nearest bounds point 2 units away gives 60.
                    float calculatedDamage = _damage * (1.0f - (distance / _radius));

                    if (_iceExplosion)
                    {
                        // The ice variant also multiplies by damageCurve sampled at a random point
                        // between 0 and 1.
                        calculatedDamage *= damageCurve.Evaluate(UnityEngine.Random.value);
                    }

                    zc.DoDamage(calculatedDamage, true);


                    if (zc.isDead())
                    {
                        if (!_iceExplosion)
                        {
                            zc.ExplodeForceFire(transform.position, 50000.0f, _radius);
                            Game.instance.achievements[(int)AchievementType.RocketKills].quantity++;
                        } else
                        {
                            zc.ExplodeForce(transform.position, 50000.0f, _radius, 0);
                            Game.instance.achievements[(int)AchievementType.IceKills].quantity++;
                        }
                        
                    }
                }
            }
        }

        if(!_iceExplosion)
        {
            VFXController.instance.Explosion(transform.position);
        } else
        {
            VFXController.instance.IceExplosion(transform.position);
        }

        // Disabling the collider and mesh and clearing _alive stops further collisions and
        // movement while the explosion sound plays out.
        collider.enabled = false;
        rocketMesh.enabled = false;

        if (fireParticles)
        {
            fireParticles.Stop();
        }

        if (smokeParticles)
        {
            smokeParticles.enableEmission = false;
        }

        _alive = false;

        GetComponent<AudioSource>().Play();

        Destroy(gameObject, 2.0f);
    }


    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, _radius);
    }
}
