// Replacement for BaldEagleLiteCharacterScript, the character script of a bought bird model, which
// can't be had. Small, written from BaldEagleLiteUserControllerScript's calls: it passes them on to
// the object's Animator.
using UnityEngine;

public class BaldEagleLiteCharacterScript : MonoBehaviour
{
    Animator animator;
    public float upDown;
    public float forwardAcceleration;
    public float yawVelocity;

    void Awake() => animator = GetComponent<Animator>();

    public void Soar() => animator.SetTrigger("Soar");
    public void Hit() => animator.SetTrigger("Hit");
    public void Attack() => animator.SetTrigger("Attack");

    void FixedUpdate()
    {
        animator.SetFloat("upDown", upDown);
        animator.SetFloat("forwardAcceleration", forwardAcceleration);
        animator.SetFloat("yawVelocity", yawVelocity);
    }
}
