/*
 * Exposes video frames as Unity textures with frame index, timestamp, update flag and transform.
 */
using UnityEngine;

public interface IVideoTextureSource
{
    int GetFrameIndex();
    Texture GetTexture(int index = 0);
    int GetMipLevels();
    bool IsReadable();
    long GetTimestamp();
    bool IsUpdated();
    Matrix4x4 GetTransform();
}
