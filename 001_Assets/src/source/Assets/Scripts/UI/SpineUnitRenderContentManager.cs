/*
 * Keeps a growing pool of SpineUnitRenderContent behind one static Instance. Get prefers a free
 * content already holding the requested avatar, then any free one, and otherwise creates and
 * registers a new one; this class never removes contents. Get does not mark the result in use, so
 * callers have to call SetUseFlag or the same content can be returned again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Jallalio.UI
{
    /// <summary>
    /// ユニットの絵を作るためのなにかを管理するマネージャー
    /// </summary>
    public class SpineUnitRenderContentManager
    {
        List<SpineUnitRenderContent> pools = new List<SpineUnitRenderContent>();

        public static SpineUnitRenderContentManager Instance = new SpineUnitRenderContentManager();
        
        public SpineUnitRenderContent Get(string avatarName){
            if (pools.Any())
            {
                var pooled = pools.FindAll(obj => !obj.IsUse);

                if (!pooled.IsNullOrNotAny())
                {
                    // A match lets the later Update skip reloading the character, since Update
                    // ignores an unchanged name.
                    var findSame = pooled.Find(obj=> obj.AvatarName == avatarName);
                    if(findSame != null){
                        return findSame;
                    }

                    return pooled.First();
                }
            }

            var content = CreateContent();
            pools.Add(content);
            return content;
        }

        private SpineUnitRenderContent CreateContent()
        {
            SpineUnitRenderContent spineUnitRenderContent = new SpineUnitRenderContent();
            return spineUnitRenderContent;
        }

    }
}
