/*
 * Hides and shows whole rooms ("chunks") by toggling cached component lists, and records which
 * room the player and the clown are in. Awake publishes Instance so that OcclusionVolumeAgent
 * triggers can reach it. Start caches every chunk's components and then hides them all, so nothing
 * shows until an agent trigger calls SetChunkVisibility. Calls that arrive before Start find the
 * chunks array unset.
 */
using UnityEngine;

public class OcclusionCullingByChunk : MonoBehaviour {
    [HeaderAttribute("OcclusionCullingByChunk - Settings")]
    [SpaceAttribute(10f)]
    [SpaceAttribute(10f)]
    public GameObject[] ChunkList;
    public int PlayerActualRoom;
    public int ClownActualRoom;
    public static OcclusionCullingByChunk Instance;
    private OcclusionCullingByChunkChunk[] chunks;
    public void SetPlayerActualRoom(int _id) {
        PlayerActualRoom = _id;
    }
    public void SetClownActualRoom(int _id) {
        ClownActualRoom = _id;
    }
    /// <summary>
    /// Makes two passes, one to count and one to copy, and keeps the original order: 5 renderers
    /// with 2 disabled give an array of 3. It reads "enabled" by reflection, so T must have such a
    /// bool property.
    /// </summary>
    public T[] GetEnabledComponents<T>(T[] _array) {
        int _numbComponents = 0;
        foreach (var comp in _array) {
            if ((bool)comp.GetType().GetProperty("enabled").GetValue(comp, null)) {
                _numbComponents++;
            }
        }
        T[] _enabledComponents = new T[_numbComponents];
        int i = 0;
        foreach (var comp in _array) {
            if ((bool)comp.GetType().GetProperty("enabled").GetValue(comp, null)) {
                _enabledComponents[i++] = comp;
            }
        }
        return _enabledComponents;
    }
    public void CacheAllChunks() {
        chunks = new OcclusionCullingByChunkChunk[ChunkList.Length];
        for (var i = 0; i < ChunkList.Length; i++) {
            // Gives each agent its chunk index as its ID, so the room numbers recorded later match
            // ChunkList positions. Each chunk needs an OcclusionVolumeAgent.
            ChunkList[i].GetComponent<OcclusionVolumeAgent>().SetVolumeAgentID(i);
            OcclusionCullingByChunkChunk chunk = new OcclusionCullingByChunkChunk();
            // Keeps only components enabled at caching time, so ones that were off from the start
            // stay off when their chunk is shown.
            chunk.meshRenderers = ChunkList[i].GetComponentsInChildren<MeshRenderer>(false);
            chunk.meshRenderers = GetEnabledComponents<MeshRenderer>(chunk.meshRenderers);
            chunk.lights = ChunkList[i].GetComponentsInChildren<Light>(false);
            chunk.lights = GetEnabledComponents<Light>(chunk.lights);
            chunk.lightShafts = ChunkList[i].GetComponentsInChildren<LightShafts>(false);
            chunk.lightShafts = GetEnabledComponents<LightShafts>(chunk.lightShafts);
            chunk.colliders = ChunkList[i].GetComponentsInChildren<MeshCollider>(false);
            chunk.colliders = GetEnabledComponents<MeshCollider>((MeshCollider[])chunk.colliders);
            // Particle systems are toggled through their whole GameObject with SetActive; objects
            // already inactive when caching runs are not found.
            ParticleSystem[] particleSystems = ChunkList[i].GetComponentsInChildren<ParticleSystem>(false);
            chunk.particles = new GameObject[particleSystems.Length];
            for (var j = 0; j < particleSystems.Length; j++) {
                chunk.particles[j] = particleSystems[j].gameObject;
            }
            chunks[i] = chunk;
        }
    }
    public void SetAllVisibilityToFalse() {
        for (var i = 0; i < ChunkList.Length; i++) {
            SetChunkVisibility(i, false);
        }
    }
    /// <summary>
    /// _id must be a valid index into ChunkList.
    /// </summary>
    public void SetChunkVisibility(int _id, bool _state) {
        foreach (var child in chunks[_id].meshRenderers) {
            child.enabled = _state;
        }
        foreach (var light in chunks[_id].lights) {
            light.enabled = _state;
        }
        foreach (var lightShafts in chunks[_id].lightShafts) {
            lightShafts.enabled = _state;
        }
        foreach (var particle in chunks[_id].particles) {
            particle.SetActive(_state);
        }
    }
    private void Awake() {
        Instance = this;
    }
    private void Start() {
        CacheAllChunks();
        // Hides every chunk at start, so the first player trigger decides what becomes visible.
        SetAllVisibilityToFalse();
    }
}
