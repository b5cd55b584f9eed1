/*
 * Builds a swap test. It makes one area model per DroppableArea and gives each draggable an
 * AreaId. It then pairs each draggable with the area of the same id and adds every model to a
 * DragAndDropCharacterReplacePresenter before Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using UniRx;

namespace Jallalio.Utility.UI
{
	/// <summary>
	/// キャラ入れ替えテスト用
	/// </summary>
	public class DragAndDropTest : MonoBehaviour
	{
		[SerializeField] private DraggableComponent[] draggables;
		[SerializeField] private DroppableArea[] droppables;

		[SerializeField] private Transform cloneParent;

		DragAndDropCharacterReplacePresenter presenter;
		
		/// <summary>
		/// Start runs after every Awake in the scene, so DroppableArea.Parent is already set when
		/// the model constructor reads it.
		/// </summary>
		private void Start()
		{
			presenter = new DragAndDropCharacterReplacePresenter();
			presenter.SetMoveObjectParent(cloneParent);
			
			var areaModels = new System.Collections.Generic.List<DragAndDropAreaModel>();
			droppables.ForEachWithIncr((i, droppable) =>
			{
				var model = new DragAndDropAreaModel(i, droppable);
				areaModels.Add(model);
			});


			draggables.ForEachWithIncr((i, draggable) =>
			{
				if(draggable != null)
				{
					// A draggable with the same i as a droppable belongs to that area, and Drop
					// later reads this as the source id.
					draggable.AreaId = i;

				}
			});

			areaModels.ForEach(area => 
			{
				var draggable = draggables.Find(d => d != null && d.AreaId == area.areaId);
				// Areas with no matching draggable keep a null draggableComponent and act only as
				// drop targets.
				if(draggable != null)
				{
					area.draggableComponent = draggable;
				}
			});

			areaModels.ForEach(area =>
			{
				presenter.Add(area);
			});
			// Init comes after every Add, so the subscriptions are built once.
			presenter.Init();
		}
	}
}
