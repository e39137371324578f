/*
 * Replaces the images on a Spine skeleton's slots with Texture2D objects at runtime. The first
 * time a slot is changed, it builds a new region or mesh attachment that copies the current
 * attachment's geometry. That attachment is backed by a one-page AtlasRegion covering the whole
 * texture and drawn with a new Sprites/Default material cached under the slot name. Later calls
 * for the same slot only swap that material's texture. Textures handed in become owned here: a
 * replaced one is destroyed at once, and the cached materials and their textures are destroyed in
 * OnDestroy.
 */
using UnityEngine;
using System.IO;
using Spine;
using System.Collections.Generic;
using Spine.Unity;

/*
 * 可修改衣服纹理贴图控制
 * */
public class DressChangeSlotTexContral :MonoBehaviour {
    public Spine.Unity.SkeletonAnimation _SkeAniamtion;

    //<名称，材质>
    private Dictionary<string,Material> _slotDictionary = new Dictionary<string,Material>();
	// Use this for initialization
	void Start () {
        if (_SkeAniamtion == null) {
            // Falls back to the SkeletonAnimation on the same object when the field was left
            // unassigned.
            _SkeAniamtion = base.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
        }
	}

    /// <summary>
    /// 修改插槽的皮肤
    /// </summary>
    /// <param name="slotName"></param>
    /// <param name="texture"></param>
    public void changeSlotSkin(string slotName, Texture2D texture) {
        Slot slot = _SkeAniamtion.skeleton.FindSlot(slotName);

        if (slot == null || texture == null) {
            Debug.Log("slot/texture == null");
            return;
        }

        // Reuse path: the old texture is destroyed immediately and the new one goes onto the
        // cached material, leaving the attachment as it is. A null entry left by a failed create
        // falls through to building a new attachment.
        if (_slotDictionary.ContainsKey(slotName) && _slotDictionary[slotName] != null) {
            DestroyImmediate(_slotDictionary[slotName].mainTexture);

            _slotDictionary[slotName].mainTexture = texture;
            
        } else {
            _slotDictionary[slotName] = CreateRegionAttachmentByTexture(slot, texture);
            
        }
    }

    public Material getMaterial(string slotName) {
        if (_slotDictionary.ContainsKey(slotName)) {
            return _slotDictionary[slotName];
        }
        return null;
    }

    /// <summary>
    /// 修改完插槽中的纹理
    /// </summary>
    /// <param name="slot"></param>
    /// <param name="texture"></param>
    public Material CreateRegionAttachmentByTexture(Slot slot, Texture2D texture) {
        if (slot == null || texture == null) {
            return null;
        }
        // Only region attachments take this path; anything else goes to the mesh version, which
        // returns null when the slot holds no mesh attachment either.
        RegionAttachment baseAttachment = slot.Attachment as RegionAttachment;
        
        if (baseAttachment == null) {
            return CreateMeshAttachmentByTexture(slot, texture);
        }

        RegionAttachment attachment = new RegionAttachment(baseAttachment.Name);
        attachment.RendererObject = CreateRegion(texture);
        attachment.Width = baseAttachment.Width;
        attachment.Height = baseAttachment.Height;
        attachment.offset = baseAttachment.offset;
        attachment.Path = baseAttachment.Path;
        attachment.X = baseAttachment.X;
        attachment.y = baseAttachment.Y;
        attachment.Rotation = baseAttachment.Rotation;
        attachment.ScaleX= baseAttachment.ScaleX;
        attachment.ScaleY = baseAttachment.ScaleY;
        // The UVs span the whole texture, u from 0 to 1 and v from 1 to 0, with no rotation,
        // matching the full-texture region.
        attachment.SetUVs(0f, 1f, 1f, 0f, false);

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        (attachment.RendererObject as AtlasRegion).page.rendererObject = material;
        // The new attachment replaces the original on this slot, and this component keeps no
        // reference to the original.
        slot.Attachment = attachment;
        return material;
    }


    public  Material CreateMeshAttachmentByTexture(Slot slot, Texture2D texture) {
        if (slot == null) {
            return null;
        }
        MeshAttachment baseAttachment = slot.Attachment as MeshAttachment;
        if (baseAttachment == null || texture == null) {
            return null;
        }
        MeshAttachment attachment = new MeshAttachment(baseAttachment.Name);
        attachment.RendererObject = CreateRegion(texture);
        attachment.Path = baseAttachment.Path;
        // Bones, vertices, triangles, edges and hull come from the original mesh, so the new mesh
        // keeps its shape and weights.
        attachment.Bones = baseAttachment.Bones;
        attachment.Edges = baseAttachment.Edges;
        attachment.Triangles = baseAttachment.triangles;
        attachment.Vertices = baseAttachment.Vertices;
        attachment.WorldVerticesLength = baseAttachment.WorldVerticesLength;
        attachment.HullLength = baseAttachment.HullLength;
        attachment.RegionRotate = false;
        // With the region set to the full texture, UpdateUVs computes the mesh UVs from the
        // original RegionUVs over the whole image.
        attachment.RegionU = 0f;
        attachment.RegionV = 1f;
        attachment.RegionU2 = 1f;
        attachment.RegionV2 = 0f;
        attachment.RegionUVs = baseAttachment.RegionUVs;
        attachment.UpdateUVs();

        Material material = new Material(Shader.Find("Sprites/Default"));
        material.mainTexture = texture;
        (attachment.RendererObject as AtlasRegion).page.rendererObject = material;
        slot.Attachment = attachment;
        return material;
    }


    private AtlasRegion CreateRegion(Texture2D texture) {
        AtlasRegion region = new Spine.AtlasRegion();
        // Region and page both match the texture size, making the whole texture a single unrotated
        // region with clamped edges.
        region.width = texture.width;
        region.height = texture.height;
        region.originalWidth = texture.width;
        region.originalHeight = texture.height;
        region.rotate = false;
        region.page = new Spine.AtlasPage();
        region.page.name = texture.name;
        region.page.width = texture.width;
        region.page.height = texture.height;
        region.page.uWrap = TextureWrap.ClampToEdge;
        region.page.vWrap = TextureWrap.ClampToEdge;
        return region;
    }

    void OnDestroy() {
        // Destroys every cached material along with its texture, including textures that callers
        // passed in.
        foreach (Material mtr in _slotDictionary.Values) {
            if (mtr!= null) {
                Destroy(mtr.mainTexture);
                Destroy(mtr);
            }
        }
        _slotDictionary.Clear();
    }
}
