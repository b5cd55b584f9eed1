// Stands in for the screen-fade asset's FadeUI: the cover image, keeping its material and whether it blocks touches.
using UnityEngine;

public class FadeUI : MonoBehaviour
{
	public Material Material { get; private set; }
	public bool RaycastActive { get; private set; }

	public void SetMaterial(Material material) => Material = material;
	public void SetActiveRaycast(bool active) => RaycastActive = active;
}
