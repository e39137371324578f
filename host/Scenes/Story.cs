// Scene "Story": the intro story book (StoryUIController, StoryAnimation on a Spine skeleton) and its next button.
using Spine.Unity;
using UnityEngine;
using static SceneKit;

public static class StoryScene
{
    public static void Register()
    {
        Engine.RegisterScene("Story", () =>
        {
            Obj("/Canvas", typeof(Canvas));
            var next = Obj("/Canvas/NextStoryBtn").At(6, -3);
            next.Img("btn_next");
            next.Add<UIButtonShow>();
            var book = Obj("/StoryBook").At(0, -10);
            book.Add<SkeletonAnimation>();
            var story = book.Add<StoryAnimation>(s =>
            {
                s.story1AtlasAsset = Atlas("story_1");
                s.story2AtlasAsset = Atlas("story_2");
                s.storyBAtlasAsset = Atlas("albumstory_1");
                s.nextStoryBtn = next;
            });
            Obj("/StoryUI").Add<StoryUIController>(c =>
            {
                c.bgMusic = Resources.Load<AudioClip>("BGM/story");
                c.storyAnimation = story;
            });
        });
    }

    // The story's atlases: their material's texture is loaded at run time.
    static AtlasAsset Atlas(string name)
    {
        return new AtlasAsset { name = name, materials = new[] { new Material(Shader.Find("Spine/Skeleton")) } };
    }
}
