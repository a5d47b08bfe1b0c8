/*
 * Enemy behaviour is a small state machine held in isAttack: 0 waits, 1 is a one-second wind-up
 * after the Attack trigger, and 2 chases the player. OnEnable resets the state and speed, draws
 * fresh tuning from LevelManager, and picks new random Perlin offsets, so a disabled enemy can be
 * reused. While chasing, the enemy accelerates toward maxSpeed and eases toward the player's
 * position with noise added. It keeps its own z (or sits two units lower in z) and, when flying
 * straight, also keeps its own x.
 */
using UnityEngine;

public class EnemyScript : MonoBehaviour
{
    public int isAttack = 0;
    public bool isStraight;
    public Vector3 targetPos;
    public float speed = 0;
    public float maxSpeed;

    public Vector2 noise;
    public float amplitude;
    public float acceleration;

    private void OnEnable()
    {
        isAttack = 0;
        speed = 0;

        GetComponent<Animator>().SetTrigger("Init");

        noise.x = Random.Range(0f,100f);
        noise.y = Random.Range(0f,100f);

        maxSpeed = LevelManager.Instance.EnemyMaxSpeed();
        amplitude = LevelManager.Instance.EnemyAmplitude();
        acceleration = LevelManager.Instance.EnemyAcceleration();

        // The integer range 0 to 3 makes one spawn in four a straight flyer that holds its x.
        if (Random.Range(0,4) == 0)
        {
            isStraight=true;
        }
        else
        {
            isStraight = false;
        }
    }

    void Update()
    {
        switch (isAttack)
        {
            case 0:
                // Waiting enemies do not react at all outside the Play state.
                if (MoveCamera.Instance.state != MoveCamera.GameState.Play) { return; }
                float dist = Vector3.Distance(transform.position, MainScript.Instance.player.transform.position);
                // The enemy triggers only when the player is between 50 and 150 units away.
                // Enemies closer or farther keep waiting.
                if (50 < dist && dist < 150)
                {
                    isAttack = 1;
                    GetComponent<Animator>().SetTrigger("Attack");
                    // Attack switches the enemy to state 2 after one second. State 1 does nothing
                    // in the meantime, so the trigger fires once per enable.
                    Invoke(nameof(Attack), 1f);
                }
                break;
            case 1:
                break;
            case 2:
                if (speed < maxSpeed)
                {
                    speed += Time.deltaTime * acceleration;
                }
                targetPos = MainScript.Instance.player.transform.position;
                targetPos.z = transform.position.z;
                if (isStraight)
                {
                    targetPos.x = transform.position.x;
                }
                //ブースト状態じゃない＆タッチしていない時に敵が反応が悪い方が有利になるようにしている。密着するよりは、やや後ろに回る
                if (!MainScript.Instance.isTutorialMode &&
                    !MoveCamera.Instance.isTouching &&
                    MainScript.Instance.player.activeSelf &&
                    MoveCamera.Instance.state == MoveCamera.GameState.Play)
                {
                    // Aiming at its own z minus 2 pulls the enemy two units back in z through the
                    // Lerp every frame this condition holds.
                    targetPos.z = transform.position.z-2;
                }
                // PerlinNoise returns roughly 0 to 1, and subtracting 0.5 centres it. The offset
                // therefore swings about ±amplitude/2 and drifts slowly as Time.time/2 advances.
                targetPos.x += (Mathf.PerlinNoise(noise.x,Time.time / 2)-0.5f) * amplitude;
                targetPos.y += (Mathf.PerlinNoise(noise.y, Time.time / 2) - 0.5f) * amplitude;
                // Like the ally, the enemy closes a fraction of the remaining distance each frame,
                // so it moves fast when far from the target and slows when near it.
                transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
                transform.LookAt(MainScript.Instance.player.transform);
                break;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(targetPos, 1f);
    }

    void Attack()
    {
        isAttack = 2;
    }
}
