/*
 * Title scene manager that forwards Awake and the scene-data load to the injected TitlePresenter
 * and keeps the main theme playing.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Jallalio.Title
{
    public class TitleManager : SceneManagerBase
    {
        [Inject]
        private TitlePresenter presenter;

        private void Awake()
        {
            presenter.OnAwake();
        }

        private void Start()
        {
            // Only starts the main theme if another cue is current, so a theme already playing is
            // not restarted.
            if (SoundManager.Instance.GetCurrentBGMCueName() != CueName.GetBGM(BGMType.MainTheme))
            {
                SoundManager.Instance.PlayBGM(CueName.GetBGM(BGMType.MainTheme));
            }
        }

        public override void OnDataLoaded(IReadOnlyDictionary<string, object> data)
        {
            // The presenter is set up before the scene reports itself initialized.
            presenter.OnSceneInitialized();

            NotifyOnSceneInitialized();
        }
    }
}
