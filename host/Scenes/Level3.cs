// Scene "Level3" (the library): the find-books game on /Canvas, Em and the librarian, the dialog and the story note.
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class Level3Scene
{
    // The books lie on the floor below the shelf, each straight under its place: a drag to it crosses no other place.
    static readonly float[] Xs = { -4, 0, 4 };

    public static void Register()
    {
        Engine.RegisterScene("Level3", () =>
        {
            Obj("/Canvas", typeof(Canvas));
            LevelButtons.Add();
            Obj("/Content");
            Tips.AddIndicators();
            var bg = Obj("/Scene/Background");
            bg.Spr("library");
            var models = Obj("/Scene/models");
            var em = models.Obj("em").At(2, -1).Add<SkeletonAnimation>();
            var br = models.Obj("librarian").At(-2, -1).Add<SkeletonAnimation>();
            var note = StoryNote.Build(Obj("/Content"), "Level3/story1");
            var scene = Obj("/Scene").Add<L3BookContent>(s =>
            {
                s._emSkeModel = em; s._brSkeModel = br; s._Background = bg.transform; s._models = models.transform;
                s._notebook = note;
            });
            var game = Obj("/Canvas/FindBooks");
            game.transform.localScale = Vector3.zero;
            var books = game.Add<FinfBookContral>(f => f._bookScene = scene);
            scene._FindbookGame = game;
            for (int i = 0; i < Xs.Length; i++)
            {
                var place = game.Obj("shelf/place" + (i + 1)).At(Xs[i], 2.5f);
                place.Img("book" + (i + 1)).color = new Color(1, 1, 1, 0);
                place.Obj("col").Box(1.4f, 1);
                var book = game.Obj("book" + (i + 1)).At(Xs[i], -3);
                book.Obj("default").Img("book" + (i + 1));
                book.Add<UGUIDrag>();
                book.Add<DragBook>(d => { d._boolcontral = books; d.collidersContainer = place.transform; });
            }
            Obj("/L3Page").Add<L3PageManager>(p => p._scene = scene);
        });
    }
}
