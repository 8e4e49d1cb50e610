// The mini-game: its scene (loaded additively by name from MiniGameData) and the tower floors the spawner loads from Resources.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Builds the mini-game in code. Register hooks Build to the scene name read from MiniGameData
    /// and registers a floor builder for each Cheese and Enemy resource path. Build assembles the
    /// scene objects and wires them into DDGameManager, Cheese_Spawner and Player_Controller. Floor
    /// and Mesh serve both.
    /// </summary>
    internal static class MiniGame
    {
        private const int Segments = 12;
        private const float Radius = 1.5f;
        private const int Characters = 11;

        /// <summary>
        /// These are the cheese colours; _enemyColors is handed to the manager twice, as its enemy
        /// colours and as its cylinder colours.
        /// </summary>
        private static readonly Color[] _colors = { new Color(1f, 0.8f, 0.2f), new Color(0.3f, 0.8f, 1f), new Color(0.6f, 1f, 0.4f), new Color(1f, 0.5f, 0.8f) };
        private static readonly Color[] _enemyColors = { new Color(0.3f, 0.1f, 0.1f), new Color(0.1f, 0.1f, 0.3f) };

        public static void Register()
        {
            // The scene name comes from the MiniGameData text asset, parsed with Json.NET, so that
            // asset must be loadable when Register runs; Build is tied to whatever gameScene it
            // holds.
            SceneManager.Register(JsonConvert.DeserializeObject<TALNETRO.MiniGameData>(Resources.Load<TextAsset>("MiniGameData").text).gameScene, Build);
            for (int i = 0; i <= 7; i++)
            {
                // A per-iteration copy is needed because the lambda runs only when the path is
                // loaded. Capturing the for variable itself would give every floor the final value
                // 8.
                int tier = i;
                Resources.Register("Cheese/Cheese" + i, () => Floor("Cheese" + tier, tier, 0));
            }
            for (int tier = 1; tier <= 3; tier++)
            {
                for (int i = 0; i <= 20; i++)
                {
                    int t = tier, n = i;
                    // Three tiers by 21 indices give 63 paths. An odd index adds one more deadly
                    // piece, so Enemy2.3 has 2 + 3 % 2 = 3 enemy pieces.
                    Resources.Register("Enemy/Enemy" + t + "." + n, () => Floor("Enemy" + t + "." + n, t, t + n % 2));
                }
            }
        }

        /// <summary>
        /// One floor: a ring of pieces around the tower's axis with a gap of two pieces to fall through; enemies
        /// pieces are deadly, and an enemy floor holds a ticket pickup. Active, as the spawner frees each
        /// one it makes.
        /// </summary>
        private static GameObject Floor(string name, int tier, int enemies)
        {
            // This is a root-level, non-UI object; the caller parents it when needed.
            Cheese_Behavior floor = Make.Node(name, null, false, typeof(Cheese_Behavior)).GetComponent<Cheese_Behavior>();
            floor.Tier = tier;
            // Starting at 2 skips pieces 0 and 1, which leaves the two-piece gap; the remaining 10
            // pieces sit 30 degrees apart.
            for (int i = 2; i < Segments; i++)
            {
                // The last slots are deadly. With 3 enemies, pieces 9, 10 and 11 (i >= 12 - 3) are
                // Enemy; with 0, none are, since i never reaches 12.
                string tag = i >= Segments - enemies ? "Enemy" : "Cheese";
                GameObject piece = Mesh(tag + i, floor.transform, typeof(Rigidbody), typeof(MeshCollider), typeof(Cheese_Child));
                float angle = i * 360f / Segments;
                piece.tag = tag;
                // The layer is looked up by the tag's name, so layers named Cheese and Enemy must
                // exist; NameToLayer returns -1 for a name it does not know.
                piece.layer = LayerMask.NameToLayer(tag);
                // Rotating (0,0,Radius) by the angle places piece i on the ring; piece 3, at 90
                // degrees, lands at (1.5,0,0).
                piece.transform.localPosition = Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 0f, Radius);
                piece.transform.localEulerAngles = new Vector3(0f, angle, 0f);
                piece.transform.localScale = new Vector3(0.8f, 0.3f, 1.4f);
                // Because the body is kinematic, gravity and collisions do not move the pieces.
                piece.GetComponent<Rigidbody>().isKinematic = true;
            }
            if (enemies > 0)
            {
                // The ticket starts inactive. Its spot at (0,0,-Radius) is the 180-degree slot,
                // where piece 6 sits; as a trigger, it reports overlaps instead of blocking the
                // ball.
                GameObject ticket = Make.Off(Make.Node("Ticket", floor.transform, false, typeof(SphereCollider), typeof(Ticket)));
                Mesh("TicketMesh", ticket.transform);
                ticket.tag = "Ticket";
                ticket.GetComponent<SphereCollider>().isTrigger = true;
                ticket.transform.localPosition = new Vector3(0f, 0f, -Radius);
            }
            return floor.gameObject;
        }

        /// <summary>A visible object: a mesh renderer with its material (a blank asset), and the components given.</summary>
        private static GameObject Mesh(string name, Transform parent, params System.Type[] components)
        {
            GameObject go = Make.Node(name, parent, false, new[] { typeof(MeshRenderer) }.Concat(components).ToArray());
            // The material is loaded under the object's own name, so piece Enemy9 uses the Enemy9
            // material.
            go.GetComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>(name);
            return go;
        }

        /// <summary>The mini-game scene: the managers, the tower, the ball, the game camera and the game's canvas.</summary>
        private static void Build()
        {
            // Both managers share one object, so a single GetComponent links them.
            GameObject root = Make.Node("DDGameManager", null, false, typeof(DDGameManager), typeof(TALNETRO.MiniGame.GameManager));
            DDGameManager game = root.GetComponent<DDGameManager>();
            game.gameManager = root.GetComponent<TALNETRO.MiniGame.GameManager>();
            game.cheeseColors = _colors.ToList();
            game.enemyColors = _enemyColors.ToList();
            game.cylinderColors = _enemyColors.ToList();

            Cheese_Spawner spawner = Make.Node("Tower", null, false, typeof(Cheese_Spawner)).GetComponent<Cheese_Spawner>();
            game.cheeseSpawner = spawner;
            spawner.cylinder = Mesh("Cylinder", spawner.transform);
            // Both end floors are tier 0 with no enemies. Passing false keeps their zero local
            // pose under the tower.
            Floor("FirstFloor", 0, 0).transform.SetParent(spawner.transform, false);
            Floor("LastFloor", 0, 0).transform.SetParent(spawner.transform, false);
            // firstFloor is private and is set by reflection. Both floors are found by name after
            // reparenting, so these names must match the Floor calls above.
            Make.Set(spawner, "firstFloor", spawner.transform.Find("FirstFloor").GetComponent<Cheese_Behavior>());
            spawner.lastFloor = spawner.transform.Find("LastFloor").GetComponent<Cheese_Behavior>();

            Player_Controller ball = Make.Node("Ball", null, false, typeof(Rigidbody), typeof(SphereCollider), typeof(Player_Controller)).GetComponent<Player_Controller>();
            game.playerController = ball;
            // The ball starts 2 units up, over the ticket's slot at z = -Radius.
            ball.transform.position = new Vector3(0f, 2f, -Radius);
            ball.transform.localScale = Vector3.one * 0.5f;
            // Small enough that a bounce, which waits until the centre is within 0.45 of the squashed height, reaches the surface.
            ball.GetComponent<SphereCollider>().radius = 0.3f;
            Make.Set(ball, "thisRigidbody", ball.GetComponent<Rigidbody>());
            Make.Set(ball, "mesh", Mesh("Mesh", ball.transform));
            // There are 11 entries per list, and index i pairs with the material CharacterI.
            ball.PrimaryColors = Enumerable.Repeat(Color.white, Characters).ToList();
            ball.SecondaryColors = Enumerable.Repeat(Color.white, Characters).ToList();
            ball.CharacterMaterials = Enumerable.Range(0, Characters).Select(i => Resources.Load<Material>("Character" + i)).ToList();
            Paint_Management paint = Make.Node("Paint", ball.transform, false, typeof(Paint_Management)).GetComponent<Paint_Management>();
            ball.paint = paint;
            game.decalsRoot = Make.Node("Decals", null, false).transform;
            // This is a fixed pool of 20 inactive decals under the Decals root.
            paint.decalPool = Enumerable.Range(0, 20).Select(i => Make.Off(Make.Node("Decal" + i, game.decalsRoot, false, typeof(Decal))).GetComponent<Decal>()).ToList();
            // 3 * 11 = 33 sprites, from Splash0 to Splash32.
            game.SplashSprites = Enumerable.Range(0, 3 * Characters).Select(i => Resources.Load<Sprite>("Splash" + i)).ToList();

            Camera camera = Make.Node("GameCamera", null, false, typeof(Camera), typeof(Camera_Behavior)).GetComponent<Camera>();
            camera.transform.position = new Vector3(0f, 6f, -10f);
            game.GameCamera = camera;
            game.cameraBehaviour = camera.GetComponent<Camera_Behavior>();

            Transform canvas = Make.Ui("GameCanvas", null, typeof(Canvas)).transform;
            game.GameCanvas = canvas.gameObject;
            game.GamePanel = Make.Ui("GamePanel", canvas);
            // Ten inactive score texts sit under the game panel.
            game.ScoreTexts = Enumerable.Range(0, 10).Select(i => Make.Off(Make.Ui("ScoreText" + i, game.GamePanel.transform, typeof(TextMeshProUGUI), typeof(ScoreText))).GetComponent<ScoreText>()).ToList();
        }
    }
}
