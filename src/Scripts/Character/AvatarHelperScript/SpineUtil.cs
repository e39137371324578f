using Spine;
using Spine.Unity;

// Spine helpers for the skeletons whose images are loaded at run time.
public static class SpineUtil
{
    // Puts the atlas region regionName on the slot, as a region attachment named attachmentName.
    public static void changeAttachment(Skeleton skeleton, string slotName, string attachmentName, AtlasAsset atlasAsset, string regionName)
    {
        Slot slot = skeleton.FindSlot(slotName);
        AtlasRegion region = atlasAsset.GetAtlas().FindRegion(regionName);
        if (slot == null || region == null)
            return;
        RegionAttachment attachment = new RegionAttachment(attachmentName);
        attachment.RendererObject = region;
        slot.Attachment = attachment;
    }
}
