/*
 * Makes a barrel explode once, when it is struck hard enough or hit by an object on layer 21. It
 * freezes its own body, picks a random force and radius, and starts either a slow-motion effect or
 * a camera shake. It then pushes each rigidbody inside the radius away and passes a scaled offset
 * to each zombie collider that has no body. The doExplosion flag and the disabled collider keep a
 * second contact from starting another explosion.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    //Graphics
    [Header ("Graphics"), Space (15)]
    [Space (5)]
    public SpriteRenderer barrelsRenderer;
    public ParticleSystem explosionParticles;
    
    //Physics
    [Header ("Collider && Rigidbody2d"), Space (15)]
    [Space (5)]
    public BoxCollider2D collider;
    public Rigidbody2D rigidBody;

    private float force;
    private float radius;
    private float upliftModifer;
    private float explosionImpuls;
    private LevelController levelController;
    private int layerMask;
    private bool doExplosion = true;
 
	void Start () {

        levelController             = GameObject.FindGameObjectWithTag("LevelController").GetComponent<LevelController>();
        // Each barrel gets its own speed threshold between 7 and 10, so the same impact can set
        // off one barrel and not another.
        explosionImpuls             = Random.Range(7f, 10f);

        // Sets bits for layers 8, 11 and 17; the overlap search in WaitAndExplode finds colliders
        // on these layers only.
        layerMask                   = (1<<8) | (1<<11) | (1 << 17);


	}

    void OnCollisionEnter2D (Collision2D collision) {

        if (!doExplosion) return;

        // Either condition is enough; the layer test lets a hit on layer 21 set the barrel off at
        // any speed.
        if (collision.relativeVelocity.magnitude > explosionImpuls || collision.gameObject.layer == 21) { //shot impact

            // The flag is cleared before DoExplosion runs, so contacts that arrive during the
            // explosion return at the top.
            collider.enabled            = false;
            rigidBody.bodyType          = RigidbodyType2D.Static;
            doExplosion                 = false;

            DoExplosion();   
        }
    }

    public void DoExplosion() {

        force                           = Random.Range(LevelController.obstacleWeights * 370, LevelController.obstacleWeights * 500);
        // Example: with obstacleWeights 2 the first draw lies between 740 and 1000, which is below
        // 1200, so it is replaced by an integer draw from 1200 to 1599 (the int overload excludes
        // the upper bound).
        if (force < 1200) force = Random.Range(1200, 1600);

        radius                          = Random.Range(8f, 12f);
        upliftModifer                   = Random.Range(0.5f, 0.75f);

        // Slow motion and camera shake exclude each other: draws 0 to 39 out of 0 to 99 pick slow
        // motion, about 40% of explosions.
        bool makeSlowMoEffect = false;

        //Slow Motion
        if (Random.Range(0, 100) < 40) {

            SlowMotionEffect();
            makeSlowMoEffect            = true;

            
        }

        //Camera Shake
        if (!makeSlowMoEffect) levelController.cameraShake.ShakeCamera();
      
        WaitAndExplode();

    }

    private void SlowMotionEffect() {

        // The first tween lowers time scale and music pitch from 1 to 0.15 over 0.4 seconds. The
        // second waits 2 seconds and raises them back, and its completion sets exactly 1, so the
        // last update cannot leave the game slightly slowed.
        LeanTween.value(1, 0.15f, 0.4f)
            .setOnUpdate((float timeScale) => {

                Time.timeScale                  = timeScale;
                levelController.musicController.SetPitch(timeScale);
            });

        LeanTween.value(0.15f, 1, 0.4f)
         .setOnUpdate((float timeScale) => {

             Time.timeScale                     = timeScale;
             levelController.musicController.SetPitch(timeScale);
         }).setOnComplete(() => {

             Time.timeScale                     = 1;
             levelController.musicController.SetPitch(1);
         }).setDelay(2f);

    }

    private void WaitAndExplode () {

        levelController.musicController.PlayExplosionSound();
        explosionParticles.Play();

        Collider2D[] hits                   = Physics2D.OverlapCircleAll(transform.position, radius, layerMask);

        for (int i = 0; i < hits.Length; i++) {

            Rigidbody2D body                = hits[i].GetComponent<Rigidbody2D>();

            if (body != null) {

                // Only a body on layer 8 gets the force divided by 2.2; the shared force is kept
                // whole for the other bodies.
                AddExplosionForce(body, body.gameObject.layer == 8 ? force / 2.2f : force, radius, upliftModifer);

            } else if (hits[i].gameObject.layer == 17) { //Zombie

                // The offset from the barrel to the zombie is not normalized, so a zombie farther
                // away receives a larger vector.
                hits[i].GetComponent<Zombie>().HitZombie(force * (hits[i].transform.position - transform.position) * 500);

            }

        }

        // Only the sprite renderer is switched off here; the particle system started above is not
        // touched.
        barrelsRenderer.enabled                     = false;


    }

    private void AddExplosionForce(Rigidbody2D body, float explosionForce, float explosionRadius, float upliftModifier = 0) {

        Vector3 dir                                 = body.transform.position - transform.position;
        Vector3 baseForce                           = dir.normalized * explosionForce;
        baseForce.z                                 = 0;

        body.AddForce(baseForce);
        // Angular velocity is replaced, not added to, with the magnitude of the push, so a
        // stronger push spins the body faster.
        body.angularVelocity                        = baseForce.magnitude;

        if (upliftModifer != 0) {

            // Example: an uplift of 0.6 with a radius of 10 gives 1 - 0.06 = 0.94, so the upward
            // push is 94% of the explosion force; the body's distance plays no part.
            var upliftWearoff                       = 1 - upliftModifier / explosionRadius;
            Vector3 upliftForce                     = Vector2.up * explosionForce * upliftWearoff;
            upliftForce.z                           = 0;

            body.AddForce(upliftForce);

        }
    }
}
