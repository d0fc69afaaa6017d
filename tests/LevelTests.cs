using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    LevelObjectPooler Pooler => Find<LevelObjectPooler>("LevelObjectPooler");

    /// <summary>
    /// The collision is delivered straight to the target, with speed as the x of the relative
    /// velocity.
    /// </summary>
    static void Hit(GameObject target, GameObject by, float speed = 0) =>
        target.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(speed, 0), gameObject = by });

    [Fact]
    public void ShakeRotatesTheMainCameraAndReturnsItToRest()
    {
        Load("lvl_1_1");
        CameraShake shake = Find<LevelController>("LevelController").cameraShake;
        Transform camera = shake.mainCamera.transform;

        shake.ShakeCamera();
        // The shake must move the camera within 5 frames, and 60 more frames (2 seconds) bring it
        // back to rest.
        Assert.True(Engine.RunUntil(() => !camera.localRotation.Equals(Quaternion.identity), 5));
        Engine.RunFrames(60);

        Assert.Equal(Quaternion.identity, camera.localRotation);
    }

    [Fact]
    public void ShotBarrelBlowsOncePushingTheCarLessAndKillingTheZombie()
    {
        GameData.EnableSounds(true);
        Load("lvl_1_1");
        var barrel = Find<Explosion>("Barrel");
        var car = Find<Rigidbody2D>("Car");
        GameObject crate = Pooler.crate1OP.GetObject();
        crate.SetActive(true);
        Engine.RunFrame();
        Vector3 at = barrel.transform.position;
        // The car and the crate are placed 3 units to either side of the barrel, so the blast
        // pushes them in opposite directions.
        car.transform.position = at + new Vector3(3, 0, 0);
        crate.transform.position = at + new Vector3(-3, 0, 0);
        GameObject.Find("Zombie").transform.position = at + new Vector3(0, 3, 0);

        Hit(barrel.gameObject, car.gameObject, 1);
        // A car hitting the barrel at speed 1 sets nothing off.
        Assert.Empty(OneShots());
        var shot = new GameObject("Shot") { layer = 21 };
        Hit(barrel.gameObject, shot);
        // The second shot checks that the barrel only blows once.
        Hit(barrel.gameObject, shot);

        Assert.Equal(new[] { "explosion", "zombieDeath" }, OneShots());
        var crateBody = crate.GetComponent<Rigidbody2D>();
        Assert.True(car.velocity.x > 0 && crateBody.velocity.x < 0);
        // The crate's momentum must be 2.2 times the car's, which is the "less" push the car gets.
        Assert.Equal(2.2f, crateBody.velocity.magnitude * crateBody.mass / (car.velocity.magnitude * car.mass), 3);
        Assert.True(Find<Rigidbody2D>("ZombieHead").velocity.y > 0);
        Transform camera = Find<LevelController>("LevelController").cameraShake.mainCamera.transform;
        // The blast either brings on slow motion, which must end with timeScale and music pitch
        // back at 1, or it shakes the camera.
        if (Engine.RunUntil(() => Time.timeScale < 1, 2))
        {
            Assert.True(Engine.RunUntil(() => Time.timeScale == 1, 1000));
            Assert.Equal(1f, Find<LevelMusicController>("LevelMusic").musicSource.pitch);
        }
        else Assert.False(camera.localRotation.Equals(Quaternion.identity));
    }

    [Fact]
    public void CrateBreaksIntoPartsAndIsReassembledIntoItsPool()
    {
        Load("lvl_1_1");
        ObjectPooler pool = Pooler.crate1OP;
        GameObject crate = pool.GetObject(), car = GameObject.Find("Car");
        crate.SetActive(true);
        Engine.RunFrame();
        var obstacle = crate.GetComponent<Obstacle>();
        obstacle.rb2D.velocity = new Vector2(4, 0);

        Hit(crate, car, 2);
        Assert.True(obstacle.spriteRenderer.enabled);
        // Speed 2 leaves the crate whole, and speed 8 breaks it.
        Hit(crate, car, 8);
        Assert.False(obstacle.spriteRenderer.enabled || obstacle.boxColl2D.enabled);
        foreach (ObstaclePart part in obstacle.obstacleParts)
            Assert.InRange(part.rb2D.velocity.x, 4 * 0.85f, 4 * 1.8f);
        // In 95 frames (about 3.2 seconds) the crate is put back together and returned to the
        // pool.
        Engine.RunFrames(95);

        Assert.False(crate.activeInHierarchy);
        Assert.True(obstacle.spriteRenderer.enabled && obstacle.boxColl2D.enabled && obstacle.rb2D.bodyType == RigidbodyType2D.Dynamic);
        Assert.Equal(new Vector3(-0.5f, 0, 0), obstacle.obstacleParts[0].transform.localPosition);
        // The pool hands out the same reassembled crate again.
        Assert.Same(crate, pool.GetObject());

        crate.SetActive(true);
        Hit(crate, new GameObject("Shot") { layer = 21 });
        // Once every part has gone off screen, the crate switches off.
        foreach (ObstaclePart part in obstacle.obstacleParts) part.gameObject.SendMessage("OnBecameInvisible");
        Assert.False(crate.activeInHierarchy);

        crate.SetActive(true);
        // An object on layer 15 also switches the crate off straight away.
        Hit(crate, new GameObject("Edge") { layer = 15 });
        Assert.False(crate.activeInHierarchy);
    }

    [Fact]
    public void CarEntryPutsPooledObstaclesAtTheMarkersOnce()
    {
        Load("lvl_1_1");
        var spawner = Find<ObstacleSpawner>("ObstacleSpawner");
        // A tiny radius limited to layer 11 finds only what sits right on a marker.
        Collider2D[] AtMarker(int i) => Physics2D.OverlapCircleAll(spawner.obstacles[i].position, 0.01f, 1 << 11);

        spawner.gameObject.SendMessage("OnTriggerEnter2D", Find<Collider2D>("Zombie"));
        // A zombie entering the trigger spawns nothing.
        Assert.Empty(AtMarker(0));
        spawner.gameObject.SendMessage("OnTriggerEnter2D", Find<Collider2D>("Car"));
        Assert.Equal("crate", Assert.Single(AtMarker(0)).gameObject.name);
        Assert.Equal("plank", Assert.Single(AtMarker(1)).gameObject.name);
        Assert.False(spawner.obstacles[0].gameObject.activeInHierarchy || spawner.obstacles[1].gameObject.activeInHierarchy);

        // Even when switched back on, the spawner does not place a second obstacle at either
        // marker.
        spawner.gameObject.SetActive(true);
        spawner.gameObject.SendMessage("OnTriggerEnter2D", Find<Collider2D>("Car"));
        Assert.Single(AtMarker(0));
        Assert.Single(AtMarker(1));
    }

    [Fact]
    public void PoolThatCannotGrowRunsOutAndOneThatCanGrows()
    {
        Load("lvl_1_1");
        for (int i = 0; i < 2; i++)
        {
            Pooler.crate2OP.GetObject().SetActive(true);
            Pooler.woodPlank2OP.GetObject().SetActive(true);
        }

        // After two active crates the crate2 pool returns null, while the plank pool makes a new
        // object.
        Assert.Null(Pooler.crate2OP.GetObject());
        GameObject grown = Pooler.woodPlank2OP.GetObject();
        // The grown plank comes out inactive and parented under its pool.
        Assert.False(grown.activeInHierarchy);
        Assert.Same(Pooler.woodPlank2OP.transform, grown.transform.parent);
    }

    [Fact]
    public void CollectorSwitchesOffObstaclesAndZombiesNotTheCar()
    {
        Load("lvl_1_1");
        GameObject collector = GameObject.Find("ObjectCollector"), crate = Pooler.crate3OP.GetObject();
        crate.SetActive(true);
        Collider2D car = Find<Collider2D>("Car"), zombie = Find<Collider2D>("Zombie");

        foreach (Collider2D other in new[] { crate.GetComponent<Collider2D>(), zombie, car })
            collector.SendMessage("OnTriggerEnter2D", other);

        Assert.False(crate.activeInHierarchy || zombie.gameObject.activeInHierarchy);
        // The collector switches off the crate and the zombie but leaves the car active.
        Assert.True(car.gameObject.activeInHierarchy);
        Assert.Same(crate, Pooler.crate3OP.GetObject());
    }

    [Fact]
    public void BackdropTilesWrapAsTheCarDrivesRightAndLeft()
    {
        Load("lvl_1_1");
        Transform[] tiles = Find<Parallax>("Parallax").layers;
        var car = Find<Rigidbody2D>("Car");

        car.velocity = new Vector2(15, 0);
        Engine.RunUntil(() => car.transform.position.x > 32, 200);
        Engine.RunFrame();
        // Past x 32, tile 0 has wrapped around to become the rightmost tile; driving back below x
        // 8 makes it the leftmost.
        Assert.Equal(tiles.Max(t => t.position.x), tiles[0].position.x);

        car.velocity = new Vector2(-15, 0);
        Engine.RunUntil(() => car.transform.position.x < 8, 200);
        Engine.RunFrame();
        Assert.Equal(tiles.Min(t => t.position.x), tiles[0].position.x);
    }

    [Fact]
    public void LevelLabelsShowTheLanguageTexts()
    {
        // The splash runs first, and the labels are expected to be filled only after it has run.
        Load("splash");
        Load("lvl_1_1");
        var texts = Find<LevelTextController>("LevelTexts");

        Assert.Equal("Zombies hit", texts.zombieHitsText.text);
        Assert.Equal("Garage", texts.resultGarageText.text);
        foreach (FieldInfo field in typeof(LevelTextController).GetFields().Where(f => f.FieldType == typeof(TextMeshProUGUI)))
            Assert.False(string.IsNullOrEmpty(((TextMeshProUGUI)field.GetValue(texts)).text), field.Name);
    }
}
