/*
 * Gives a crew member one random material from possibleMaterials, used for every material slot of
 * the skinned mesh.
 */
using UnityEngine;

public class RandomCrewTextures : MonoBehaviour {
	public Material[] possibleMaterials;
	public SkinnedMeshRenderer meshRenderer;
	// Use this for initialization
	void Awake () {
		int materialIndex = UnityEngine.Random.Range(0, possibleMaterials.Length);
		// materials returns a copy of the array, so slots are filled in the copy and the array is
		// assigned back.
		Material[] materials = meshRenderer.materials;
		for (int index = 0; index < materials.Length; index++)
		{
			materials[index] = possibleMaterials[materialIndex];
		}
		meshRenderer.materials = materials;
		meshRenderer.material = possibleMaterials[materialIndex];
	}
}
