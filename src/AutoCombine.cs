using UnityEngine;

/// <summary>
/// Merges all child meshes into this object's mesh at start so they draw as one.
/// </summary>
public class AutoCombine : MonoBehaviour {

	Transform myTransform;
	MeshFilter myMeshFilter;
	MeshRenderer myMeshRenderer;

	public bool CombineOnStart = true;


	// Use this for initialization
	void Start () {
		myTransform = transform;
		myMeshFilter = myTransform.GetComponent<MeshFilter>();
		myMeshRenderer = myTransform.GetComponent<MeshRenderer>();

		Combine();
	}

	void Combine() {
		if (CombineOnStart)
		{
			MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter >();
			CombineInstance[] combine = new CombineInstance[meshFilters.Length];
			for (int i = 0; i < meshFilters.Length; ++i)
			{
				// Empty slots keep a default CombineInstance, so CombineMeshes still receives one
				// entry per filter.
				if (meshFilters[i].sharedMesh == null)
				{
					continue;
				}

				combine[i].mesh = meshFilters[i].sharedMesh;
				combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
				// GetComponentsInChildren includes this object's own filter; it stays active to
				// draw the combined mesh.
				if (meshFilters[i] != myMeshFilter) meshFilters[i].gameObject.SetActive(false);
			}
			myMeshFilter.mesh = new Mesh();
			myMeshFilter.mesh.CombineMeshes(combine);
			// Takes the material from the second filter found, which requires at least two
			// filters.
			myMeshRenderer.material = meshFilters[1].GetComponent<MeshRenderer>().sharedMaterial;
			
			// Combined vertices are already in world space from localToWorldMatrix, so the root
			// position, rotation and scale are reset.
			myTransform.position = Vector3.zero;
			myTransform.rotation = Quaternion.identity;
			myTransform.localScale = new Vector3(1, 1, 1);
		}
	}
}
