// Scene "Map": six level pins (MapLevel), the head that walks between them (HeadContral), the map music; prefab "5clickLevel".
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static class MapScene
{
    /// <summary>
    /// The pins run from x -5 to 5 in steps of 2, alternating between y -2 and 1.
    /// </summary>
    static readonly Vector2[] Pins = { new Vector2(-5, -2), new Vector2(-3, 1), new Vector2(-1, -2), new Vector2(1, 1), new Vector2(3, -2), new Vector2(5, 1) };

    public static void Register()
    {
        Engine.RegisterScene("Map", () =>
        {
            var canvas = Obj("/Canvas", typeof(Canvas));
            var map = canvas.Add<Map>(m => m.BGMusic = Resources.Load<AudioClip>("BGM/map"));
            canvas.Obj("mapTouchMask").Img();
            map._levelInfos = new List<MapLevel>();
            var mids = new List<Transform>();
            for (int i = 0; i < Pins.Length; i++)
            {
                var pin = canvas.Obj("level" + (i + 1)).At(Pins[i].x, Pins[i].y);
                pin.Spr("pin_lock");
                pin.Box();
                pin.Add<SpriteTouch>();
                // id is copied each pass, so each MapLevel's initializer sees its own number.
                int id = i + 1;
                map._levelInfos.Add(pin.Add<MapLevel>(l =>
                {
                    l._map = map;
                    l.levelId = id;
                    l.lockSprite = Art("pin_lock");
                    l.unlockSprite = Art("pin_open");
                }));
                // Each mid point lies halfway to the next pin at height 2.5. For i = 0 that is x =
                // (-5 + -3) / 2 = -4. For the last pin, Min keeps the index at 5, so mid6 sits at
                // that pin's own x, 5.
                var next = Pins[System.Math.Min(i + 1, 5)];
                mids.Add(canvas.Obj("headPath/mid" + id).At((Pins[i].x + next.x) / 2, 2.5f).transform);
            }
            var head = canvas.Obj("head");
            head.Img("head_em");
            // The head receives the list of mid points, one per pin.
            map._head = head.Add<HeadContral>(h => h._moveMidPos = mids);
        });
        // The blank particles shown on a tapped pin.
        Engine.Prefab("5clickLevel", root => root.Add<ParticleSystem>());
    }
}
