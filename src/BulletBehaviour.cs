/*
 * Steers a 2D projectile and retires it after its lifetime ends or on impact. SetBulletVelocity
 * sets the flight velocity and stores its unit direction in _dir, which later pushes a struck
 * ball. Update turns the sprite along its velocity and counts time alive. OnCollisionEnter2D shows
 * pooled smoke through a parent turret, applies impulses and calls DisableBullet, which resets the
 * timer and deactivates the object.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class BulletBehaviour : NetworkBehaviour
{
    /// <summary>
    /// UNET copies this value from the server to clients; nothing in this class reads it.
    /// </summary>
    [SyncVar]
    public float originalRotation;
    private ParticleSystem _particleSystem;
    /// <summary>
    /// Seconds since the last reset, compared against _lifeSpan each frame.
    /// </summary>
    private float          _alive;
    public  CarBehavior owner;
    public bool            destroyOnCollision = true;
    /// <summary>
    /// Every impulse below applies twice this value.
    /// </summary>
    public float           impactForce        = 250000;
    private float          _lifeSpan          = 10;

    private void Awake()
    {
        _particleSystem = GetComponentInChildren<ParticleSystem>();
    }

    private void Start()
    {

    }

    /// <summary>
    /// Call this before flight so _dir holds the direction used for ball pushes. The offset reduces
    /// to velocity itself, so a velocity of (0,5) gives atan2(5,0), which is 90 degrees about the z
    /// axis.
    /// </summary>
    public void SetBulletVelocity(Vector3 velocity)
    {
        Vector3 position =  transform.position + velocity - transform.position;
        float   angle    = Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.velocity = velocity;
        _dir        = rb.velocity.normalized;
    }

    private void Update()
    {
        _alive += Time.deltaTime;
        if (_alive >= _lifeSpan) {
            Debug.Log("lifespan ended");
            // Rotation and velocity are cleared so a reused instance starts fresh.
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            _alive= 0;
            DisableBullet();
        }
        else
        {
            Vector2 currVelocity = gameObject.GetComponent<Rigidbody2D>().velocity;
            // At zero velocity atan2 would return 0 and snap the sprite to face right, so rotation
            // is left as it is.
            if (currVelocity != Vector2.zero) 
            {
                float angle      = Mathf.Atan2(currVelocity.y, currVelocity.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        // Read before DisableBullet zeroes the velocity. It drives the car-part pushes, while the
        // ball uses _dir.
        Vector2 direction = GetComponent<Rigidbody2D>().velocity.normalized;
        TurretBehaviour tb = GetComponentInParent<TurretBehaviour>();
        if (tb != null) {
            GameObject impactSmoke = tb._bulletImpactSmokePool.AcquireObject();
            impactSmoke.SetActive(true);
            impactSmoke.transform.position = transform.position;
            impactSmoke.transform.rotation = Quaternion.Euler(-1 * _dir.x, 0, -1 * _dir.y);
            // This turns the smoke toward the parent's position and replaces the rotation set just
            // above.
            impactSmoke.transform.LookAt(transform.parent.position);
            impactSmoke.GetComponent<ImpactSmokeBehaviour>().PlayImpactSmokeAnimation();
        }
        if(destroyOnCollision) {
            if (other.rigidbody != null && other.transform.tag == "Football") {
                other.rigidbody.AddForce(_dir * impactForce * 2, ForceMode2D.Impulse);
            }

            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            DisableBullet();
        }
        if (other.gameObject.CompareTag("Body")
            || other.gameObject.CompareTag("InvisibleTyre")
            || other.gameObject.CompareTag("Helmet")
            || other.gameObject.CompareTag("Part")
            || other.gameObject.CompareTag("Tyre")) {
            CarBehavior cb = other.transform.GetComponentInParent<CarBehavior>();
            if (cb == null) {
                cb = other.transform.parent.GetComponentInParent<CarBehavior>();
            }
            // A hit on the owner's own car stops here, with no sound and no push.
            if (cb != null && cb.GetPlayer() == owner.GetPlayer()) {
                return;
            }
            SingletonBase<AudioManager>.Instance.FXPlayOneShot("Gun", 0.8f, 1f, 0f, false);
            // Every sibling of the struck collider that has a Rigidbody2D gets the push, so the
            // whole part group moves.
            for (int i = 0; i < other.transform.parent.childCount; ++i) {
                Rigidbody2D childRigidbody2D =
                    other.transform.parent.GetChild(i).GetComponent<Rigidbody2D>();
                if (childRigidbody2D != null) {
                    childRigidbody2D.AddForce(direction * impactForce * 2, ForceMode2D.Impulse);
                }
            }
        }
    }

    private void DisableBullet()
    {
        // we need to check if we need to unspawn
        // else just destroy it
        if (NetworkClient.active) {
            if (NetworkServer.active) {
                NetworkServer.UnSpawn(gameObject);
            }
            else {
                Destroy(gameObject);
            }
        }
        _alive             = 0;
        gameObject.SetActive(false);
    }
}
