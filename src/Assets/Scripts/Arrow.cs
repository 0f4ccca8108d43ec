/*
 * Moves a projectile straight toward its target on each physics step and hides it once the target
 * is gone. Damage values are stored XOR-masked with PublicVariables.lockKey, so reads and writes
 * go through the paired Set and Get methods, not the raw fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Arrow : MonoBehaviour
{
    public GameObject target;
    public float speed = 0;
    public int damage = 0;
    public int bonusDamage = 0;
    public int bonusBossDamage = 0;
    public bool hitBox = false;
    public string effect = string.Empty;
    public string sound = string.Empty;

    private void FixedUpdate() {
        // 타겟이 있을 경우 추적
        if(target) {
        // MoveTowards gives the next point at most speed units away, with target z forced to 0.
        // Subtracting the current position turns that point into the step Translate needs; from
        // (0,0,0) toward (3,4) at speed 1, the step is (0.6,0.8,0).
        this.transform.Translate(Vector3.MoveTowards(this.transform.position, new Vector3(target.transform.position.x, target.transform.position.y, 0), speed) - this.transform.position, Space.World);
        }
        // 타겟 없을시 화살 비활성화
        else {
            // A destroyed target compares false in Unity, so the arrow is deactivated rather than
            // destroyed once its target dies.
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The field ends up holding amount XOR lockKey: for 10 it stores 10 ^ lockKey, and GetDamage
    /// XORs again to return 10.
    /// </summary>
    internal void SetDamage(int amount) {
        this.damage ^= PublicVariables.lockKey;
        this.damage = amount;
        this.damage ^= PublicVariables.lockKey;
    }

    /// <summary>
    /// If the field still holds its initial 0, this returns lockKey itself rather than 0.
    /// </summary>
    internal int GetDamage() {
        return this.damage ^ PublicVariables.lockKey;
    }

    internal void SetBonusDamage(int amount) {
        this.bonusDamage ^= PublicVariables.lockKey;
        this.bonusDamage = amount;
        this.bonusDamage ^= PublicVariables.lockKey;
    }

    internal int GetBonusDamage() {
        return this.bonusDamage ^ PublicVariables.lockKey;
    }

    internal void SetBonusBossDamage(int amount) {
        this.bonusBossDamage ^= PublicVariables.lockKey;
        this.bonusBossDamage = amount;
        this.bonusBossDamage ^= PublicVariables.lockKey;
    }

    internal int GetBonusBossDamage() {
        return this.bonusBossDamage ^ PublicVariables.lockKey;
    }
}
