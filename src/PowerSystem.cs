/*
 * Applies the effect of a power when a blob uses it. Trigger looks up the power's PowerData and
 * then branches on the type. Movement powers act on the Move, while shield and timed powers set
 * durations on the Blob. Hazard, projectile and cloud powers spawn the PowerData object and tag it
 * with the user as sender. Several branches publish a PowerCloudEvent, and Update separately
 * counts down the static thunder cooldown.
 */
using Bloop;
using System;
using UnityEngine;

public class PowerSystem : MonoBehaviour
{
    /// <summary>
    /// Scratch spawn position shared by every call of the static Trigger.
    /// </summary>
    private static Vector3 _pos;
    /// <summary>
    /// Static, so one cooldown is shared by all instances; Update lowers it by frame time while it
    /// is positive, so it ends at or just below zero.
    /// </summary>
    public static float m_thunderCooldown;

    public void Update()
    {
        if (0 < m_thunderCooldown) {  m_thunderCooldown -= Time.deltaTime; }
    }

    /// <summary>
    /// Throws if the power type has no PowerData, because its PowerData is dereferenced in the spawning
    /// branches. Power types that match no branch do nothing.
    /// </summary>
    public static void Trigger(PowerType p_powerType, Move p_move, Blob p_blob)
    {
        PowerData powerData = Bloop.Game.Data.m_powers.Find(p => p.m_type == p_powerType);
        // Jump and speed powers flash the blob first; the shield branch does not.
        if (p_powerType == PowerType.ExtraJump || p_powerType == PowerType.ExtraJump2 || p_powerType == PowerType.ExtraJump3)
        {
            p_blob.m_display.Flash();
            p_move.Jump(true);
        }
        else if(p_powerType == PowerType.SpeedBoost || p_powerType == PowerType.SpeedBoost2)
        {
            p_blob.m_display.Flash();
            p_move.Boost(Vector3.right);
        }
        else if(p_powerType == PowerType.Shield || p_powerType == PowerType.Shield2)
        {
            p_blob.SetShield(5f);
        }
        else if (p_powerType == PowerType.Jelly || p_powerType == PowerType.Jelly2 || p_powerType == PowerType.Jelly3 || p_powerType == PowerType.SpiderWeb || p_powerType == PowerType.SpiderWeb2 || p_powerType == PowerType.SpiderWeb3 || p_powerType == PowerType.Poo || p_powerType == PowerType.Poo2 || p_powerType == PowerType.Poo3 || p_powerType == PowerType.Mine || p_powerType == PowerType.Mine2 || p_powerType == PowerType.Mine3 || p_powerType == PowerType.Bomb || p_powerType == PowerType.Bomb2)
        {
            // Dropped hazards spawn one unit behind the mover, and jelly and web go half a unit
            // further back; a mover at x = 10 drops jelly and web at x = 8.5 and other hazards at
            // 9.
            _pos = p_move.transform.position - Vector3.right;



            if (p_powerType == PowerType.Jelly || p_powerType == PowerType.Jelly2 || p_powerType == PowerType.Jelly3 || p_powerType == PowerType.SpiderWeb || p_powerType == PowerType.SpiderWeb2 || p_powerType == PowerType.SpiderWeb3)
            {
                _pos.x -= 0.5f;
            }

            Quaternion rot = Quaternion.identity;
            if (p_powerType == PowerType.Jelly || p_powerType == PowerType.Jelly2 || p_powerType == PowerType.Jelly3 || p_powerType == PowerType.SpiderWeb || p_powerType == PowerType.SpiderWeb2 || p_powerType == PowerType.SpiderWeb3)
            {
                // Jelly and web get a random whole-degree spin about z, from 0 to 359, since the
                // integer Range excludes its upper bound.
                rot = Quaternion.Euler(Vector3.forward * UnityEngine.Random.Range(0, 360));
            }

            var o = PoolManager.SpawnObject(powerData.m_object, _pos, rot);
            Kill kill = o.GetComponent<Kill>();
            Stain stain = o.GetComponent<Stain>();
            // Setting m_sender on Kill or Stain records which blob owns the hazard; an object
            // without either component is left untagged.
            if(kill != null) { kill.m_sender = p_blob; }
            if(stain != null) { stain.m_sender = p_blob; }

            if (p_powerType == PowerType.Poo || p_powerType == PowerType.Poo2 || p_powerType == PowerType.Poo3)
            {
                AudioSystem.PlaySFX("PooThrow", p_blob.m_audioSource);
            }
            else
            {
                AudioSystem.PlaySFX("PowerAppear", p_blob.m_audioSource);
            }

        }
        else if (p_powerType == PowerType.Fireball || p_powerType == PowerType.Fireball2 || p_powerType == PowerType.Fireball3 || p_powerType == PowerType.Slime || p_powerType == PowerType.Slime2 || p_powerType == PowerType.Slime3)
        {
            // Projectiles start one unit up and one unit ahead of the mover.
            _pos = p_move.transform.position + Vector3.up + Vector3.right;
            var o = PoolManager.SpawnObject(powerData.m_object, _pos, Quaternion.identity);
            Rigidbody2D r = o.GetComponent<Rigidbody2D>();

            if(r != null)
            {
                // Clearing velocity first makes each throw start from rest, so the impulse alone
                // sets its speed.
                r.velocity = Vector2.zero;
                r.AddForce(Game.Data.m_fireballForce, ForceMode2D.Impulse);
            }

            Kill kill = o.GetComponent<Kill>();
            if(kill != null) { kill.m_sender = p_blob; }


            Stain stain = o.GetComponent<Stain>();
            if(stain != null) { stain.m_sender = p_blob; }

            if (p_powerType == PowerType.Fireball || p_powerType == PowerType.Fireball2 || p_powerType == PowerType.Fireball3)
            {
                AudioSystem.PlaySFX("FireballThrow", p_blob.m_audioSource);
            }
            else
            {
                AudioSystem.PlaySFX("SlimeballThrow", p_blob.m_audioSource);
            }
        }
        else if(p_powerType == PowerType.MiniThunder || p_powerType == PowerType.MiniThunder2)
        {
            AudioSystem.PlaySFX("ThunderThrow", p_blob.m_audioSource);
            // Aims at the leader, or at second place when the thrower leads: a thrower in third
            // targets rank 1, and a leading thrower targets rank 2.
            int targetRank = 1;

            if(GameplayController.GetRank(p_blob.transform) == 1)
            {
                targetRank = 2;
            }

            Transform target = GameplayController.GetBlob(targetRank);
            // The cloud spawns one unit above the thrower with z fixed at 1.
            Vector3 pos = Vector3.up;

            pos.x += p_blob.transform.position.x;
            pos.y += p_blob.transform.position.y;
            pos.z = 1f;

            var o = PoolManager.SpawnObject(powerData.m_object, pos, Quaternion.identity);
            Cloud c = o.GetComponent<Cloud>();

            c.SetTarget(target.GetComponent<Blob>(), target);
        }
        else if(p_powerType == PowerType.Thunder)
        {
            Vector3 pos = Vector3.up;
            pos.x += p_blob.transform.position.x;
            pos.y += p_blob.transform.position.y;
            pos.z = 1f;

            AudioSystem.PlaySFX("ThunderThrow", p_blob.m_audioSource);

            // Every other blob gets its own cloud, all spawned at the same point; the event is
            // published once after the loop.
            for(int i = 0; i < GameplayController.Blobs.Count; i++)
            {
                Transform target = GameplayController.Blobs[i];
                if(target != p_blob.transform)
                {


                    var o = PoolManager.SpawnObject(powerData.m_object, pos, Quaternion.identity);
                    Cloud c = o.GetComponent<Cloud>();

                    c.SetTarget(target.GetComponent<Blob>(), target);


                }
            }
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.HotChili)
        {
            // HotChili, Invincibility and SuperSaiyan apply the same six-second set: ulti, killer,
            // invincibility and boost.
            p_blob.m_display.Flash();
            p_blob.SetUlti(6f);
            p_blob.SetKiller(6f);
            p_blob.SetInvincibility(6f);
            p_move.SetBoost(6f);
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.Invincibility)
        {
            p_blob.m_display.Flash();
            p_blob.SetUlti(6f);
            p_blob.SetKiller(6f);
            p_blob.SetInvincibility(6f);
            p_move.SetBoost(6f);
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.SuperSaiyan)
        {
            p_blob.m_display.Flash();
            p_blob.SetUlti(6f);
            p_blob.SetKiller(6f);
            p_blob.SetInvincibility(6f);
            p_move.SetBoost(6f);
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.DarkSide)
        {
            // DarkSide replaces the killer effect with a six-second laser ring, passing true as
            // its flag.
            AudioSystem.PlaySFX("LaserThrow", p_blob.m_audioSource);
            p_blob.m_display.Flash();
            p_blob.SetLaserRing(6f, true);
            p_blob.SetUlti(6f);
            p_blob.SetInvincibility(6f);
            p_move.SetBoost(6f);
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.BombLauncher)
        {
            p_blob.m_display.Flash();
            // Instantiated rather than pooled, and parented to the blob so the launcher moves with
            // it.
            GameObject o = GameObject.Instantiate(powerData.m_object, p_blob.transform);
            o.GetComponent<BombLauncher>().m_sender = p_blob;
            p_blob.SetUlti(6f);
            p_blob.SetInvincibility(6f);
            p_move.SetBoost(6f);
            NotificationSystem.Publish(new PowerCloudEvent());
        }
        else if(p_powerType == PowerType.LaserRing || p_powerType == PowerType.LaserRing2)
        {
            // The plain laser ring lasts three seconds, passes false, and publishes no event.
            AudioSystem.PlaySFX("LaserThrow", p_blob.m_audioSource);
            p_blob.SetLaserRing(3f, false);
        }
    }
}
