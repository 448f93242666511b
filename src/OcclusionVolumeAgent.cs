/*
 * Trigger volume for one chunk. When the player enters, it hides every chunk, shows only those
 * listed in ChunksToShow and records the player's room. A clown entering only records the clown's
 * room. Its ID comes from CacheAllChunks, and its own chunk is shown only if that chunk is listed.
 */
using UnityEngine;

public class OcclusionVolumeAgent : MonoBehaviour {
    [HeaderAttribute("OcclusionVolumeAgent - Settings")]
    [SpaceAttribute(10f)]
    [SpaceAttribute(10f)]
    public bool StartActive;
    public int[] ChunksToShow;
    private int volumeAgentID;
    public void SetVolumeAgentID(int _id) {
        volumeAgentID = _id;
    }
    private void OnTriggerEnter(Collider _col) {
        if (_col.tag == "Player") {
            OnChunkActualisation();
            OcclusionCullingByChunk.Instance.SetPlayerActualRoom(volumeAgentID);
        }
        if (_col.tag == "Clown") {
            OcclusionCullingByChunk.Instance.SetClownActualRoom(volumeAgentID);
        }
    }
    private void OnChunkActualisation() {
        OcclusionCullingByChunk _occlusionCulling = OcclusionCullingByChunk.Instance;
        // Hiding everything first makes sure chunks that are no longer listed disappear.
        _occlusionCulling.SetAllVisibilityToFalse();
        for (var i = 0; i < ChunksToShow.Length; i++) {
            _occlusionCulling.SetChunkVisibility(ChunksToShow[i], true);
        }
    }
    private void Start() {
    }
    private void Update() {
    }
}
