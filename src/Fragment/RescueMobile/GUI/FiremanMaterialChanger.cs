/*
 * Swaps a firefighter model's material and mesh to match a costume, applying the saved choice from
 * PlayerPrefs on Start. Each FiremanCustomMaterial pairs a costume with its material.
 */
using UnityEngine;
using Fragment.RescueMobile.GUI;

namespace Fragment.RescueMobile.GUI {


    /// <summary>
    /// Serializable so the pairs can be set in the Inspector.
    /// </summary>
    [System.Serializable]
	public class FiremanCustomMaterial
	{
		public Material customMaterial;
		public CustomizingMenu.UnitCustomizations customizationId;
	}

	public class FiremanMaterialChanger : MonoBehaviour
	{
		public SkinnedMeshRenderer meshRenderer;
		public FiremanCustomMaterial[] materials;

		public Mesh usMesh;
		public Mesh normalMesh;
		public Mesh helmetMesh;

		void Start()
		{
			ChangeMaterial((CustomizingMenu.UnitCustomizations) PlayerPrefs.GetInt("selectedUnitCustomization", 0));
		}

        /// <summary>
        /// Uses the first entry that matches the costume and puts its material in every renderer
        /// slot; US gets usMesh and every other costume normalMesh. With no matching entry nothing
        /// changes.
        /// </summary>
        public void ChangeMaterial(CustomizingMenu.UnitCustomizations customization)
		{
			if (materials != null)
			{
				foreach (FiremanCustomMaterial mat in materials)
				{
					if (mat.customizationId == customization)
					{
						this.meshRenderer.material = mat.customMaterial;

                        Material[] slotMaterials = meshRenderer.sharedMaterials;
                        for (int i = 0; i < slotMaterials.Length; i++)
                        {
                            // The renderer hands out a copy of its material array, so the slots
                            // are filled in a local array and assigned back below.
                            slotMaterials[i] = mat.customMaterial;
                        }
                        this.meshRenderer.materials = slotMaterials;

                        if (customization == CustomizingMenu.UnitCustomizations.US)
                        {
                            this.meshRenderer.sharedMesh = usMesh;
							this.meshRenderer.sharedMesh .vertices = usMesh.vertices;
                        }
                        else
                        {
                            this.meshRenderer.sharedMesh = normalMesh;
							this.meshRenderer.sharedMesh .vertices = normalMesh.vertices;
                        }
						
						break;
					}
				}
			}
		}
	}
}
