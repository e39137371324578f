using Spine;
using Spine.Unity;

// Spine helpers for the skeletons whose images are loaded at run time.
public static class SpineUtil
{
    // Puts the atlas region regionName on the slot, as a region attachment named attachmentName
    // in the place and size of the slot's current attachment.
    public static void changeAttachment(Skeleton skeleton, string slotName, string attachmentName, AtlasAsset atlasAsset, string regionName)
    {
        // A missing slot or region leaves the skeleton unchanged, with no error and no log.
        Slot slot = skeleton.FindSlot(slotName);
        AtlasRegion region = atlasAsset.GetAtlas().FindRegion(regionName);
        if (slot == null || region == null)
            return;
        RegionAttachment attachment = new RegionAttachment(attachmentName);
        attachment.RendererObject = region;
        // The UVs come from the region's rectangle on its atlas page; rotate marks a region stored
        // turned on the page.
        attachment.SetUVs(region.u, region.v, region.u2, region.v2, region.rotate);
        // Size and placement come from the replaced attachment only when it is a region
        // attachment; otherwise the new one keeps its own defaults.
        RegionAttachment baseAttachment = slot.Attachment as RegionAttachment;
        if (baseAttachment != null)
        {
            attachment.Width = baseAttachment.Width;
            attachment.Height = baseAttachment.Height;
            // This shares the offset array with the replaced attachment rather than copying it.
            attachment.offset = baseAttachment.offset;
            attachment.X = baseAttachment.X;
            attachment.Y = baseAttachment.Y;
            attachment.Rotation = baseAttachment.Rotation;
            attachment.ScaleX = baseAttachment.ScaleX;
            attachment.ScaleY = baseAttachment.ScaleY;
        }
        // The attachment is put on the slot only after it is fully set up.
        slot.Attachment = attachment;
    }
}
