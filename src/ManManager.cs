/*
 * Drives a body that is pushed forward by a scene speed value until a jump, after which a ragdoll
 * under Bip01 takes over. Each frame it follows the pause flag by freezing or resuming physics.
 * Before the jump, that means this object's rigidbody and the animator. After it, every rigidbody
 * under Bip01, whose velocities are kept in RBS. Die hides the mesh, turns on Rag and throws Bip01
 * using the highest forward speed stored in max.
 */
using System.Collections.Generic;
using UnityEngine;
public class ManManager : MonoBehaviour
{
    public Animator animator;
    public GameObject Rag;
    public GameObject Bip01;
    public float max;
    public Vector3 vel, aVel;
    public bool first = true;
    /// <summary>
    /// Filled once, on the first frame after the jump, with zero velocities, so every Bip01 body
    /// has an entry before any pause or resume reads it.
    /// </summary>
    public Dictionary<Rigidbody, VelocityPair> RBS = new Dictionary<Rigidbody, VelocityPair>();

    // Use this for initialization
    void Awake( )
    {
        animator = GetComponent<Animator>( );
    }

    // Update is called once per frame
    void Update( )
    {
        if (!MainSceneManager.Ins.Jumpped) {
            // The IsSleeping checks make the velocity capture happen once per pause, not on every
            // paused frame.
            if (Root.Ins.Pouse && !rigidbody.IsSleeping( )) {
                vel = rigidbody.velocity;
                aVel = rigidbody.angularVelocity;
                rigidbody.Sleep( );
                animator.speed = 0;
            } else if (!Root.Ins.Pouse && rigidbody.IsSleeping( ))
            {
                gameObject.rigidbody.WakeUp( );
                rigidbody.velocity = vel;
                rigidbody.angularVelocity = aVel;
                animator.speed = 1;
            }
        } else {
            Rigidbody[] bodies = Bip01.GetComponentsInChildren<Rigidbody> ();
            if (first)
            {
                foreach (Rigidbody rb in bodies) {
                    RBS[rb] = new VelocityPair
                    {
                        val = Vector3.zero,
                        aVal = Vector3.zero,
                    };
                }
                first = false;
            }
            if (Root.Ins.Pouse && !Bip01.rigidbody.IsSleeping( ))
            {
                foreach (Rigidbody rb in bodies) {
                    RBS[rb].val = rb.velocity;
                    RBS[rb].aVal = rb.angularVelocity;
                    rb.Sleep( );
                }
                return;
            }
            else if (!Root.Ins.Pouse && Bip01.rigidbody.IsSleeping( ))
            {
                foreach (Rigidbody rb in bodies) {
                    rb.WakeUp( );
                }
                foreach (Rigidbody rb in bodies) {
                    rb.velocity = RBS[rb].val;
                    rb.angularVelocity = RBS[rb].aVal;
                }
            }
        }
        if (Root.Ins.Pouse)
            return;
        if (MainSceneManager.Ins.Landed)
            return;

        if (!MainSceneManager.Ins.Jumpped) {
            // Speed is used up here, so each value is applied only once. For example, a Speed of 2
            // gives a force of 10, pushing down by 10 and forward along z by 10.
            float force = MainSceneManager.Ins.Speed * 5;
            MainSceneManager.Ins.Speed = 0;

            rigidbody.AddForce (0, force * (-1), force);

            // Only forward (z) speed is tracked, and only before the jump; Die reads the peak.
            if (max < rigidbody.velocity.z)
                max = rigidbody.velocity.z;
        }
    }

    public void Die( )
    {
        GameObject ch = GameObject.Find ("baseMale");
        rigidbody.isKinematic = true;
        collider.enabled = false;
        ch.GetComponent<SkinnedMeshRenderer> ().enabled = false;
        Rag.SetActive (true);

        // For example, a max of 3 gives a force of 2100 both upward and along z.
        Bip01.rigidbody.AddForce (0, max * 700.0F, max * 700.0F);
    }
}
