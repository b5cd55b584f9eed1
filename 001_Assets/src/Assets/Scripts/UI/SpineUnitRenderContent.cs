/*
 * Pairs a render texture with a camera object that draws one avatar into it, both created lazily
 * on the first Update call. Update builds the texture and camera only once, then forwards the
 * avatar name to the camera only when it differs from the stored one. SetUseFlag marks the content
 * busy or free, and freeing it clears the stored name so a later Update with any non-empty name
 * reloads the character.
 */
using System;
using UnityEngine;

namespace Jallalio.UI
{
    [Serializable]
    public class SpineUnitRenderContent
    {
        public UnitCameraObject cameraObject;
        public RenderTexture renderTexture;

        public string AvatarName { get; private set; } = string.Empty;
        public bool IsUse { get; private set; } = false;

        public void Update(string avatarName)
        {
            if (renderTexture == null)
            {
                // Prefers the smaller 16-bit ARGB4444 format and falls back to ARGB32 when it is
                // not supported.
                if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB4444))
                {
                    renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB4444);
                }
                else if (SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
                {
                    renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32);
                }

                renderTexture.depth = 0;
            }

            if (cameraObject == null)
            {
                cameraObject = UnitCameraObject.Create(renderTexture);
            }

            // Skips the reload when the same avatar is requested again, so a pooled content reused
            // for that name keeps its loaded character.
            if (AvatarName != avatarName)
            {
                cameraObject.UpdateCharacter(avatarName);
            }

            AvatarName = avatarName;
        }

        public void AnimateWin()
        {
            cameraObject?.AnimateWin();
        }
        public void AnimateIdle()
        {
            cameraObject?.AnimateIdle();
        }
        public void AnimateRun()
        {
            cameraObject?.AnimateRun();
        }

        public void SetUseFlag(bool b)
        {
            IsUse = b;

            if (!b)
            {
                AvatarName = string.Empty;
            }
        }
    }
}
