/*
 * Creates and configures every race prefab, each made by StandInHost.NewPrefab and put on a named
 * layer. The order matters: Puff and Explosion are built first, because later prefabs use them,
 * either through the local variables or through Resources.Load("Puff") in Trap and Smear. The
 * helpers build on one another: Obstacle uses Prefab and Box, Trap uses Obstacle, Death uses Fx,
 * and Killer and Smear apply the shared collision settings that callers then override. Racer
 * builds the two blobs and adds the AI parts only to the opponent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// The race prefabs the data and SceneGame name: blobs, track pieces, obstacles, powers and effects.
public static class GamePrefabs
{
    public static void Register()
    {
        // Puff is released after 1 second; it is kept in a variable because the fireball uses it
        // as its effect.
        GameObject puff = Fx("Puff", 1);
        Death("DeathBlob");
        Death("DeathShield");
        Fx("ImpactFx", 0.5f);
        Fx("Bubbles", 0);
        GameObject explosion = Fx("Explosion", 0.5f);
        // The explosion is a Danger-layer trigger circle of radius 1.5 whose Kill is not destroyed
        // on contact, so one blast can hit several racers until its 0.5-second release.
        explosion.layer = LayerMask.NameToLayer("Danger");
        Killer(Build.Add<Kill>(explosion), Collide2DType.Trigger2D).m_destroyOnCollision = false;
        Circle(explosion, 1.5f, true);

        // Each Add returns the component, and .gameObject hands the same object to the next Add,
        // so the border gets a filter, a renderer and a polygon collider on the Surface layer.
        Build.Add<PolygonCollider2D>(Build.Add<MeshRenderer>(Build.Add<MeshFilter>(Prefab("SegmentBorder", "Surface")).gameObject).gameObject);
        Build.Add<MeshRenderer>(Build.Add<MeshFilter>(Prefab("SegmentPlan", "Surface")).gameObject);
        Build.Add<SpriteRenderer>(Prefab("Background", "Default"));
        GameObject decorator = Prefab("Decorator", "Default");
        // The decorator's EnvironmentDisplay draws into the SpriteRenderer on its own object.
        Build.Add<EnvironmentDisplay>(decorator).m_spriteRenderer = Build.Add<SpriteRenderer>(decorator);
        decorator.GetComponent<EnvironmentDisplay>().m_key = "decoration";

        // Track pieces the patterns place; each returns to its pool once the player is far past it.
        Build.Fill(Build.Add<Finish>(Obstacle("FinishLine", "Ignore Raycast", 1, 20, true))).m_animation.clip = new AnimationClip();
        // The wall is solid, not a trigger, and 1 unit wide by 20 tall; Move's ground check and
        // the AI's raycast mask both include its Obstacle layer.
        Obstacle("Wall", "Obstacle", 1, 20, false);
        // An obstacle stays for the racers behind: only traps and balls go at their first hit.
        Kill spikes = Killer(Build.Add<Kill>(Obstacle("Spikes", "Danger", 1, 0.6f, true)), Collide2DType.Trigger2D);
        // Spikes play "Hit" and stay in place after contact, so they can hurt every racer that
        // passes.
        spikes.m_soundHit = "Hit";
        spikes.m_destroyOnCollision = false;
        Build.Fill(Build.Add<CarnivorPlant>(Obstacle("CarnivorPlant", "Danger", 1, 1.5f, true)));
        GameObject eel = Obstacle("Eel", "Danger", 1, 2, true);
        // The first Fill fills the Eel's fields, and the second fills the emitter component that
        // the first one created on a child.
        Build.Fill(Build.Fill(Build.Add<Eel>(eel)).m_particleEmitter);
        GameObject area = Build.Child(eel, "DetectionArea");
        area.layer = LayerMask.NameToLayer("Ignore Raycast");
        // With Box's origin at the bottom centre, the area spans x from -6 to 6 and y from 0 to 4
        // around the eel.
        Box(area, 12, 4, true);
        UnityEvent appear = Build.Add<DetectionArea>(area).m_event = new UnityEvent();
        // When the detection area's event fires, it calls Appear on the Eel of this same prefab.
        appear.AddListener(eel.GetComponent<Eel>().Appear);
        // A solid 1.5 by 0.3 pad on the Plateform layer, which Move counts as ground.
        Build.Fill(Build.Add<Bounce>(Obstacle("BouncePad", "Plateform", 1.5f, 0.3f, false)));
        GameObject grass = Obstacle("Grass", "ObstacleEffect", 1, 1, true);
        Mesh blade = new Mesh();
        // The four blade vertices span x from -0.5 to 0.5 and y from 0 to 1.
        blade.vertices = new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 1, 0), new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 1, 0) };
        Build.Add<MeshRenderer>(grass);
        Build.Add<Grass>(grass).m_meshFilter = Build.Add<MeshFilter>(grass);
        // Grass already holds this MeshFilter, so the mesh assigned here is the one it sees.
        grass.GetComponent<MeshFilter>().sharedMesh = blade;

        // Powers: dropped traps, thrown balls, thunder clouds and the bomb launcher.
        Smear(Trap("PowerJelly", 1), StainType.Slime);
        // The web is a 1.5-unit trap, larger than the 1-unit jelly and poo.
        Smear(Trap("PowerWeb", 1.5f), StainType.Slime);
        Smear(Trap("PowerPoo", 1), StainType.Poo);
        // The mine uses Killer's defaults and shows the explosion prefab as its effect.
        Killer(Build.Add<Kill>(Trap("PowerMine", 0.8f)), Collide2DType.Trigger2D).m_fx = explosion;
        Kill bomb = Killer(Build.Add<Kill>(Trap("PowerBomb", 0.8f)), Collide2DType.Trigger2D);
        bomb.m_fx = explosion;
        bomb.m_timer = 3;
        Kill fireball = Killer(Build.Add<Kill>(Ball("PowerFireball", 1)), Collide2DType.Collision2D);
        fireball.m_fx = puff;
        fireball.m_timer = 3;
        // The slime ball stains on contact and returns to its pool after 3 seconds.
        Build.Add<ReleaseAfterDelay>(Smear(Ball("PowerSlime", 1), StainType.Slime).gameObject).m_delay = 3;
        Kill launched = Killer(Build.Add<Kill>(Ball("LauncherBomb", 30)), Collide2DType.Collision2D);
        // Unlike every other Killer, the launched bomb has the m_onlyBlob flag cleared after
        // Killer sets it.
        launched.m_onlyBlob = false;
        launched.m_fx = explosion;
        launched.m_timer = 3;
        GameObject launcher = Prefab("PowerBombLauncher", "Default");
        BombLauncher bombLauncher = Build.Add<BombLauncher>(launcher);
        bombLauncher.m_delay = 0.5f;
        // The launcher refers to the launched-bomb prefab object and is itself released after 6
        // seconds.
        bombLauncher.m_bomb = launched.gameObject;
        Build.Add<ReleaseAfterDelay>(launcher).m_delay = 6;
        GameObject cloud = Prefab("PowerCloud", "Default");
        Cloud powerCloud = Build.Fill(Build.Add<Cloud>(cloud));
        powerCloud.m_speed = 1;
        powerCloud.m_offset = new Vector3(0, 2.5f, 1);
        powerCloud.m_thunder.gameObject.layer = LayerMask.NameToLayer("Danger");
        // The thunder child sits 2.5 units below the cloud, mirroring the cloud's +2.5 vertical
        // offset.
        powerCloud.m_thunder.localPosition = new Vector3(0, -2.5f, 0);
        // As wide as the cloud's reach: it strikes within 1 unit of its target either side.
        Box(powerCloud.m_thunder.gameObject, 2, 1, true);
        Killer(Build.Add<Kill>(powerCloud.m_thunder.gameObject), Collide2DType.Trigger2D);
        // CloudClips switches the thunder on from the cloud animator's state.
        Build.Add<CloudClips>(cloud).m_cloud = powerCloud;

        Racer("BlobPlayer", true);
        Racer("BlobOpponent", false);
    }

    static GameObject Prefab(string p_name, string p_layer)
    {
        // The layer is looked up by name, so every p_layer must be a layer the project defines.
        GameObject go = StandInHost.NewPrefab(p_name);
        go.layer = LayerMask.NameToLayer(p_layer);
        return go;
    }

    // A closed box p_width wide and p_height tall standing on the object's origin.
    static void Box(GameObject p_go, float p_width, float p_height, bool p_trigger)
    {
        PolygonCollider2D collider = Build.Add<PolygonCollider2D>(p_go);
        float x = p_width / 2;
        // Example: width 12 and height 4 give the corners (-6,0), (-6,4), (6,4) and (6,0).
        collider.points = new[] { new Vector2(-x, 0), new Vector2(-x, p_height), new Vector2(x, p_height), new Vector2(x, 0) };
        collider.isTrigger = p_trigger;
    }

    static void Circle(GameObject p_go, float p_radius, bool p_trigger)
    {
        CircleCollider2D collider = Build.Add<CircleCollider2D>(p_go);
        collider.radius = p_radius;
        collider.isTrigger = p_trigger;
    }

    static GameObject Obstacle(string p_name, string p_layer, float p_width, float p_height, bool p_trigger)
    {
        GameObject go = Prefab(p_name, p_layer);
        Build.Add<SpriteRenderer>(go);
        Box(go, p_width, p_height, p_trigger);
        // ReleaseOnDistance returns the piece to its pool once the player is far past it.
        Build.Add<ReleaseOnDistance>(go);
        return go;
    }

    // A dropped trap: a small trigger left in the air, showing a puff where it appears.
    static GameObject Trap(string p_name, float p_size)
    {
        // A square Danger trigger, p_size on each side.
        GameObject go = Obstacle(p_name, "Danger", p_size, p_size, true);
        Build.Add<InstantiateFx>(go).m_prefab = Resources.Load<GameObject>("Puff");
        return go;
    }

    static Kill Killer(Kill p_kill, Collide2DType p_type)
    {
        p_kill.m_collideType = p_type;
        // These are defaults; several callers override m_onlyBlob or m_destroyOnCollision
        // afterwards.
        p_kill.m_onlyBlob = true;
        p_kill.m_destroyOnCollision = true;
        return p_kill;
    }

    static Stain Smear(GameObject p_go, StainType p_type)
    {
        Stain stain = Build.Add<Stain>(p_go);
        stain.m_type = p_type;
        stain.m_destroyOnCollision = true;
        stain.m_fx = Resources.Load<GameObject>("Puff");
        return stain;
    }

    // A thrown ball: a solid circle with its own body.
    static GameObject Ball(string p_name, float p_mass)
    {
        GameObject go = Prefab(p_name, "Danger");
        Build.Add<SpriteRenderer>(go);
        Build.Add<Rigidbody2D>(go).mass = p_mass;
        // The 0.3-radius circle is solid, so balls collide physically, which matches the
        // Collision2D type their Kill gets.
        Circle(go, 0.3f, false);
        Build.Add<ReleaseOnDistance>(go);
        return go;
    }

    // A particle effect back in its pool after p_delay seconds (0: kept, for effects parented to a blob).
    static GameObject Fx(string p_name, float p_delay)
    {
        GameObject go = Prefab(p_name, "Default");
        Build.Add<ParticleSystem>(go);
        Build.Add<ParticleSystemRenderer>(go).material = Resources.Load<Material>("particle");
        // A delay of 0 adds no release component.
        if (p_delay > 0)
        {
            Build.Add<ReleaseAfterDelay>(go).m_delay = p_delay;
        }
        return go;
    }

    static void Death(string p_name)
    {
        GameObject go = Fx(p_name, 1.5f);
        DeathFx fx = Build.Fill(Build.Add<DeathFx>(go));
        // Fill added both particle parts on children; each of them gets its own new material.
        fx.m_particleBody.material = new Material();
        fx.m_particleEyes.material = new Material();
    }

    // A soft blob: Blob builds its ring of points at run time; the root trigger is the one collider of
    // the blob on a ground-check layer, as Move's grounded test counts it.
    static void Racer(string p_name, bool p_player)
    {
        GameObject go = Prefab(p_name, "Default");
        Rigidbody2D body = Build.Add<Rigidbody2D>(go);
        // The blob falls at twice the normal gravity, and its root circle is a 0.5-radius trigger.
        body.gravityScale = 2;
        Circle(go, 0.5f, true);
        AudioSource audio = Build.Add<AudioSource>(go);

        Move move = Build.Add<Move>(go);
        move.m_player = p_player;
        move.m_audioSource = audio;
        move.m_speed = 10;
        move.m_torque = 10;
        move.m_speedMax = 8;
        move.m_jump = new Vector2(0, 8);
        // The grounded test only counts colliders on these four layers.
        move.m_groundCheckLayer = LayerMask.GetMask("Default", "Surface", "Plateform", "Obstacle");

        GameObject mesh = Build.Child(go, "Mesh");
        SkinDisplay display = Build.Add<SkinDisplay>(go);
        display.m_renderer = Build.Add<MeshRenderer>(mesh);
        display.m_body = mesh;
        display.m_eyesOpen = Build.Child(mesh, "m_eyesOpen");
        display.m_eyesClosed = Build.Child(mesh, "m_eyesClosed");
        // Fill creates the display's remaining parts, such as m_shield and m_laserRing, then fills
        // the opponent display that it just made.
        Build.Fill(Build.Fill(display).m_opponentDisplay);
        // These parts start hidden, and eyes-open is the only face shown at first.
        foreach (GameObject hidden in new[] { display.m_eyesClosed, display.m_shield, display.m_ulti, display.m_flash, display.m_stain, display.m_player })
        {
            hidden.SetActive(false);
        }
        foreach (GameObject ring in new[] { display.m_laserRing, display.m_laserRingUlti })
        {
            ring.SetActive(false);
            ring.layer = LayerMask.NameToLayer("Ignore Raycast");
            Circle(ring, 1.5f, true);
            // Laser rings are inactive 1.5-radius Kill triggers that are not destroyed on contact.
            Killer(Build.Add<Kill>(ring), Collide2DType.Trigger2D).m_destroyOnCollision = false;
        }

        Blob blob = Build.Add<Blob>(go);
        blob.m_player = p_player;
        blob.m_audioSource = audio;
        blob.m_physicsMaterial = new PhysicsMaterial2D();
        blob.m_meshFilter = Build.Add<MeshFilter>(mesh);
        blob.m_attachPoints = new List<Transform>();
        blob.m_prefabImpact = Resources.Load<GameObject>("ImpactFx");
        blob.m_bubbles = Resources.Load<GameObject>("Bubbles");
        blob.m_display = display;
        // The rings' sender can only be set once the Blob exists, so this comes after it is added.
        display.m_laserRing.GetComponent<Kill>().m_sender = blob;
        display.m_laserRingUlti.GetComponent<Kill>().m_sender = blob;

        if (!p_player)
        {
            Build.Add<AIPower>(go);
            // Only opponents get AI, and their raycast looks at the Danger, Obstacle, Surface and
            // Plateform layers.
            Build.Add<Raycast>(go).m_layerMask = LayerMask.GetMask("Danger", "Obstacle", "Surface", "Plateform");
            Build.Add<AI>(go);
        }
    }
}

/// <summary>
/// Stands for the cloud animator's clips, which the stand-in engine does not play: the animator
/// starts in its default state on each enable, with the thunder off, and the Attack clip switches
/// the thunder on (Cloud switches it off).
/// </summary>
public class CloudClips : MonoBehaviour
{
    public Cloud m_cloud;

    bool _attack;

    void OnEnable()
    {
        // Resetting _attack on every enable lets the thunder switch on once again in each new
        // cycle.
        _attack = false;
        m_cloud.m_animator.CrossFade("Idle", 0);
        m_cloud.m_thunder.gameObject.SetActive(false);
    }

    void Update()
    {
        // The check runs once per enable: after the Attack state first appears, Update stops
        // touching the thunder until the next OnEnable.
        if (!_attack && m_cloud.m_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
        {
            _attack = true;
            m_cloud.m_thunder.gameObject.SetActive(true);
        }
    }
}
