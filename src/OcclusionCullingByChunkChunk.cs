/*
 * Plain data holder grouping one chunk's renderers, lights, light shafts, colliders and particle
 * objects.
 */
using UnityEngine;

public class OcclusionCullingByChunkChunk {
	public MeshRenderer[] meshRenderers;
	public Light[] lights;
	public LightShafts[] lightShafts;
	public Collider[] colliders;
	public GameObject[] particles;
}
