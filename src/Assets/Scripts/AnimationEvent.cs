/*
 * Handlers called from animation events on this object: one resets the Animator's IsAttacking bool
 * and the other destroys the object.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public void StopMotion() {
        // 애니메이션 종료시 원상복구
        this.gameObject.GetComponent<Animator>().SetBool("IsAttacking",false);
    }
    public void SelfDestroy() {
        // 제거
        Destroy(this.gameObject);
    }
}
