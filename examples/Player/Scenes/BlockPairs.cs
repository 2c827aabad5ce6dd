// The BlockPairs scene (Ocean Recall), loaded by GameBase beside the shell: the game's camera, the GameManager
// with the parent its boards are built under, the fish swimming under the boards, the bubble and block prefabs
// it clones, and one block face material per cube type.
using System.Collections.Generic;
using Games.BlockPairs;
using UnityEngine;
using UnityEngine.StandIn;
using static Player.Kit;

namespace Player.Scenes
{
    public static class BlockPairsScene
    {
        /// <summary>The face of each cube type, in the order GameManager lists the types.</summary>
        static readonly CubeType[] Faces =
        {
            CubeType.BADMINTON, CubeType.BAT, CubeType.BICYCLE, CubeType.BOWLINGPIN, CubeType.BOXING, CubeType.CRICKET,
            CubeType.FOOTBALL, CubeType.GOLF, CubeType.HELMET, CubeType.RUGBY, CubeType.RUNNING, CubeType.SPORTSHIRT,
            CubeType.STOPWATCH, CubeType.TENNIS, CubeType.TRAINER, CubeType.TROPHY, CubeType.EIGHTBALL, CubeType.BASKETBALL,
        };

        [Assets]
        static void Art()
        {
            Engine.RegisterArt(typeof(AudioClip), "Audio/GamesShared/Creak1", "Audio/GamesShared/Creak2", "Audio/GamesShared/Win1",
                "Audio/GamesShared/UnderwaterLoop", "Games/Brain-Pairs/RockSplash",
                "Audio/GamesShared/Bubble1", "Audio/GamesShared/Bubble2", "Audio/GamesShared/Bubble3", "Audio/GamesShared/Bubble4");
            Engine.RegisterSpriteSheet("Games/Brain-Pairs/Sprites/fish-spritesheet", 24);
        }

        [Scene("BlockPairs")]
        public static void Build()
        {
            // GameBase owns the audio listener, so the game's camera has none. It looks along +z at the boards.
            MainCamera(orthographic: false, listener: false);

            var gm = Go("GameManager").Add<GameManager>();
            gm.gameMasterParent = Go("GameMaster");
            gm.staticFish = new[] { Fish("Fish1", new Vector3(-4f, -4.6f, 0)), Fish("Fish2", new Vector3(3f, 4.4f, 0)) };
            gm.bubblePrefab = Engine.BuildAsset(Bubble);
            gm.Cubes = new[] { Engine.BuildAsset(() => { var c = GameObject.CreatePrimitive(PrimitiveType.Cube); c.name = "Cube"; return c; }) };
            gm.normalImages = new List<Material>();
            for (int i = 0; i < Faces.Length; i++)
            {
                // The face art is a blank placeholder named after its type.
                var m = new Material(Shader.Find("Standard")) { name = Faces[i].ToString() };
                m.mainTexture = new Texture2D(64, 64) { name = Faces[i].ToString() };
                gm.normalImages.Add(m);
            }
        }

        static GameObject Fish(string name, Vector3 position)
        {
            var fish = Go(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(YellowFish));
            fish.transform.position = position;
            return fish;
        }

        /// <summary>A bubble: a quad that rises, with the collider a tap hits.</summary>
        static GameObject Bubble()
        {
            var b = GameObject.CreatePrimitive(PrimitiveType.Quad);
            b.name = "Bubble";
            b.Add<Bubble>();
            return b;
        }
    }
}
