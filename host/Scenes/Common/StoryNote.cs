// The story-note notebook (StoryNoteContral) for levels 2-6: in a scene (Build) or as a prefab (Prefab, e.g. level 4's "noteBookPath").
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class StoryNote
{
    // Adds "notebook" under parent; each story ("LevelN/story1") names its clip StoryNoteVO/... and picture StoryNote/....png.
    public static StoryNoteContral Build(GameObject parent, params string[] stories)
    {
        return Fill(parent.Obj("notebook"), stories);
    }

    public static void Prefab(string path, params string[] stories)
    {
        Engine.Prefab(path, root => Fill(root, stories));
    }

    static StoryNoteContral Fill(GameObject root, string[] stories)
    {
        root.Obj("story_bg").Spr("story_bg").transform.localScale = Vector3.zero;
        var note = root.Obj("Note").At(0, -10);
        var book = note.Obj("storyNote");
        var ske = book.Add<SkeletonAnimation>();
        var change = book.Add<DressChangeSlotTexContral>(d => d._SkeAniamtion = ske);
        var skip = note.Obj("skip").At(4, -3);
        skip.Spr("skip");
        skip.Box();
        skip.Add<SpriteTouch>();
        return root.Add<StoryNoteContral>(s =>
        {
            s.storyCount = stories.Length;
            s.StorySoundPaths = stories;
            s._noteSkeChange = change;
        });
    }
}
