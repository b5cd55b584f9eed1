/*
 * Zenject installer for the download scene. It binds the serialized DownloadView instance and a
 * single DownloadPresenter, also bound to its interfaces so Zenject can call its Dispose.
 */
using Jallalio.Download.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using Zenject;

namespace Jallalio.Download
{
    public class DownloadInstaller : MonoInstaller<DownloadInstaller>
    {
        [SerializeField] DownloadView view = default;

        public override void InstallBindings()
        {
            Container.Bind<DownloadView>().FromInstance(view);
            Container.BindInterfacesAndSelfTo<DownloadPresenter>().AsSingle();
        }
    }
}
