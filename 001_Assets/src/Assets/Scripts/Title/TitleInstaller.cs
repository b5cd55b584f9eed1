/*
 * Zenject installer for the title scene. It binds the serialized TitleView and TitleImage
 * instances, and binds one TitlePresenter under its own type and all its interfaces.
 */
using UnityEngine;
using Zenject;
using Jallalio.Title.UI;

namespace Jallalio.Title
{
    public class TitleInstaller : MonoInstaller<TitleInstaller>
    {
        [SerializeField]
        private TitleImage titleImage;

        [SerializeField]
        private TitleView titleView;

        public override void InstallBindings()
        {
            Container.Bind<TitleView>().FromInstance(titleView);
            Container.Bind<TitleImage>().FromInstance(titleImage);
            Container.BindInterfacesAndSelfTo<TitlePresenter>().AsSingle();
        }
    }
}
