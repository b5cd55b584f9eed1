/*
 * Builds one collapsible information entry: a title plus a vertical run of spacer, text and image
 * parts generated from the entry's contents. SetData tears down the previous parts and
 * subscriptions, then turns each "<img>" line of the contents into an image part and groups the
 * lines between them into text parts, bracketed by top and bottom spacers. Open and Close toggle
 * only the generated parts, so the title stays visible while the body collapses. Instances are
 * reused, so SetData may be called many times on the same element.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System.Text;
using System.IO;

namespace Jallalio.Home.Info
{
    public class InfoElement : MonoBehaviour
    {
        private const int TOP_PADDING = 30;
        private const int BOTTOM_PADDING = 40;
        
        [SerializeField] private GameObject root;
        [SerializeField] private RectTransform rect;
        [SerializeField] private InfoTitle title;
        [SerializeField] private Transform partsParent;
        
        /// <summary>
        /// Holds the subscription to the current DTO's IsNew flag; it is replaced on each SetData,
        /// so an earlier DTO no longer drives the badge.
        /// </summary>
        private CompositeDisposable disposables;
        
        public static InfoElement Create(Transform parent)
        {
            const string prefabPath = "Prefabs/UI/Info/InfoElement";
            var module = Instantiate(ResourceLoader.Load<UnityEngine.Object>(prefabPath)) as GameObject;
            module.transform.SetParent(parent, false);
            return module.GetComponent<InfoElement>();
        }
        
        public IObservable<InfoDTO> OnClick => title.OnClick.Select(_ => DTO);
        public InfoDTO DTO { get; private set; }
        public bool IsOpen { get; private set; }
        public Vector2 AnchoredPosition => rect.anchoredPosition;
        
        /// <summary>
        /// Every part created for the current DTO, in layout order and including spacers; destroyed
        /// and cleared on each SetData.
        /// </summary>
        private List<InfoPartsBase> CreatedPartsList = new List<InfoPartsBase>();

        public void SetActive(bool active)
        {
            root.SetActive(active);
        }

        public void SetData(InfoDTO dto)
        {
            disposables.DisposeSafe();
            disposables = new CompositeDisposable();

            DTO = dto;
            
            CreatedPartsList.ForEach(p => Destroy(p.gameObject));
            CreatedPartsList.Clear();
            
            title.SetUpdateDate(dto.DispUpdatedAt);
            // A title is shown as an image only when it starts with "<img>"; both tags are
            // stripped wherever they occur, and the rest is passed to SetImage.
            if (dto.Title.StartsWith("<img>", StringComparison.Ordinal))
            {
                title.SetImage(dto.Title.Replace("<img>", string.Empty).Replace("</img>", string.Empty));
            }
            else
            {
                title.SetText(dto.Title);
            }
            // ReactiveProperty pushes its current value on subscribe, so the badge is set at once
            // and then follows later changes, such as the entry being marked read.
            dto.IsNew.Subscribe(isNew =>
            {
                title.SetActiveNew(isNew);
            }).AddTo(disposables);

            CreateSpace(TOP_PADDING);

            // Example: the contents "a\nb\n<img>p</img>\nc" yield a text part "a\nb\n", an image
            // part "p", then a text part "c\n"; each text part keeps the newline that AppendLine
            // adds.
            using (var reader = new StringReader(dto.Contents))
            {
                var sb = new StringBuilder();
                while (reader.Peek() > -1)
                {
                    var line = reader.ReadLine();
                    if (line.StartsWith("<img>", StringComparison.Ordinal))
                    {
                        // Text collected so far is flushed before the image so that parts keep
                        // their source order; consecutive image lines produce no empty text part.
                        if (sb.ToString() != string.Empty)
                        {
                            CreateText(sb.ToString());
                            sb.Clear();
                        }
                        CreateImage(line.Replace("<img>", string.Empty).Replace("</img>", string.Empty));
                        continue;
                    }
                    sb.AppendLine(line);
                }

                // Emits the text after the last image, or all of the text when there is no image.
                if (sb.Length > 0)
                {
                    CreateText(sb.ToString());
                }
            }
            
            CreateSpace(BOTTOM_PADDING);
        }

        public void Open()
        {
            // Spacers are toggled as well, so a closed entry takes only the title's height.
            CreatedPartsList.ForEach(p => p.SetActive(true));
            IsOpen = true;
        }

        public void Close()
        {
            CreatedPartsList.ForEach(p => p.SetActive(false));
            IsOpen = false;
        }

        private InfoText CreateText(string text)
        {
            var infoText = InfoText.Create(partsParent);
            infoText.SetData(text, 24, TextAnchor.UpperLeft);
            CreatedPartsList.Add(infoText);
            return infoText;
        }

        private InfoImage CreateImage(string path)
        {
            var infoImage = InfoImage.Create(partsParent);
            infoImage.SetData(path);
            CreatedPartsList.Add(infoImage);
            return infoImage;
        }

        private InfoSpace CreateSpace(int space)
        {
            var infoSpace = InfoSpace.Create(partsParent);
            infoSpace.SetSpace(space);
            CreatedPartsList.Add(infoSpace);
            return infoSpace;
        }

        private void OnDestroy()
        {
            disposables.DisposeSafe();
        }
    }
}
