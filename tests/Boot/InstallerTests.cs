/*
 * Builds each scene from code through SceneManager.SceneTable, then uses reflection on private
 * fields to check that the installer's views reached the presenter injected into the scene's
 * manager. Scene records every root it makes, so Dispose can destroy them and clear the table
 * before later facts in the collection run. Loading Download after Title shows that the Title
 * presenter is released when its scene is replaced.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jallalio;
using Jallalio.Download;
using Jallalio.Title;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Tests.Boot
{
	// The Title and Download scenes (CanvasManager, the SceneContext with the installer, the manager): the SceneContext runs its first-commit installer, whose
	// bindings inject the scene manager's presenter (built with the installer's own views), and disposes it when the scene goes.
	[Collection("Master rows")]
	public class InstallerTests : IDisposable
	{
		readonly List<GameObject> roots = new List<GameObject>();

		public void Dispose()
		{
			SceneManager.SceneTable = null;
			foreach (var root in roots) if (root != null) UnityEngine.Object.DestroyImmediate(root);
		}

		GameObject[] Scene(string name)
		{
			// CanvasManager is added while the object is inactive, so its Awake runs only once the
			// object is activated, after the component is attached.
			var canvas = new GameObject("CanvasManager");
			canvas.SetActive(false);
			canvas.AddComponent<CanvasManager>();
			canvas.SetActive(true);
			var context = new GameObject("SceneContext");
			context.AddComponent<SceneContext>();
			context.AddComponent(name == "Title" ? typeof(TitleInstaller) : typeof(DownloadInstaller));
			var manager = new GameObject(name + "Manager");
			manager.AddComponent(name == "Title" ? typeof(TitleManager) : typeof(DownloadManager));
			roots.AddRange(new[] { canvas, context, manager });
			return new[] { canvas, context, manager };
		}

		/// <summary>
		/// Reads a private instance field by name; a misspelt name gives a null FieldInfo and
		/// throws, rather than failing an assert.
		/// </summary>
		static object Field(object target, string name) =>
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

		[Fact]
		public void EachSceneContextRunsItsInstallerAndInjectsThePresenterItBindsIntoTheManager()
		{
			SoundManager.Initialize();
			SceneManager.SceneTable = Scene;
			SceneManager.LoadScene("Title");
			// One frame lets the SceneContext install its bindings and inject the manager.
			PlayerLoop.RunFrame(0.02f);

			var installer = UnityEngine.Object.FindObjectOfType<TitleInstaller>();
			var presenter = Field(UnityEngine.Object.FindObjectOfType<TitleManager>(), "presenter");
			Assert.NotNull(presenter);
			Assert.Same(TitlePresenter.Instance, presenter);
			Assert.Same(Field(installer, "titleView"), Field(presenter, "view"));
			Assert.Same(Field(installer, "titleImage"), Field(presenter, "titleImage"));
			Assert.False((bool)Field(presenter, "titleAnimEnded"));
			// 25 frames of 0.1 s give 2.5 s of frame time for titleAnimEnded to turn true.
			for (var i = 0; i < 25; i++) PlayerLoop.RunFrame(0.1f);
			Assert.True((bool)Field(presenter, "titleAnimEnded"));

			SceneManager.LoadScene("Download");
			PlayerLoop.RunFrame(0.02f);
			// A null Instance after the scene change shows that the Title presenter was disposed
			// along with its scene.
			Assert.Null(TitlePresenter.Instance);
			var download = Field(UnityEngine.Object.FindObjectOfType<DownloadManager>(), "downloadPresenter");
			Assert.IsType<DownloadPresenter>(download);
			Assert.Same(Field(UnityEngine.Object.FindObjectOfType<DownloadInstaller>(), "view"), Field(download, "view"));
		}
	}
}
