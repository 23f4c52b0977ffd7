/*
 * Arm weapon that fires three projectiles per trigger. Each carries a third of its prefab's damage
 * and is rotated a further 7 degrees counterclockwise from the one before. It then waits
 * timeToNextFire seconds before firing again. The target, child position, prefab and canFire all
 * come from the base class fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TripleScatter : ShooterController
{
   private class  FireInstance
    {
        public FireInstance(GameObject instance, Rigidbody2D fireRB)
        {
            this.instance = instance;
            this.fireRB = fireRB;
        }

        public GameObject instance {  get; private set; }
        public  Rigidbody2D fireRB { get; private set; }

    }

    IEnumerator FireToEnemy(Vector3 enemyPosition)
    {
        Vector2 normilized = (enemyPosition - childTransform.position).normalized;

       
        for (int i=0;i < 3;i++)
        {
            var createdFire = Instantiate(firePrefab, childTransform.position, Quaternion.identity);
            Rigidbody2D fireRB = createdFire.GetComponent<Rigidbody2D>();
            Damage damage = createdFire.GetComponent<Damage>();

            // Each projectile reads its own freshly instantiated Damage, so the division happens
            // once per projectile. Example: a prefab damage of 30 gives 10 each.
            float decreasedDamage = damage.getDamage() / 3;
            damage.setDamage(decreasedDamage);

            fireRB.linearVelocity = normilized * fireSpeed;
            Debug.Log(normilized);
            // The rotation about z is applied after the velocity is set, so the three shots leave
            // at 0, 7 and 14 degrees from the aim line, all to one side.
            normilized = Quaternion.Euler(0, 0, 7) * normilized;

        }
        canFire = false;
        yield return new WaitForSeconds(timeToNextFire);
        canFire = true;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("enemy") && canFire)
        {
            targetCollider2D = other;
            Vector2 enemyPosition = other.transform.position;
            StartCoroutine(FireToEnemy(enemyPosition));
        }
    }
}
