/*
 * On Android only, averages the FPS every RefreshTime seconds and moves CurrentLevel up when the
 * average is below MinFPS or down when it is above MaxFPS. It then applies that row of Matrices to
 * the OVRPlugin CPU and GPU levels. Start applies the midpoint FPS, so the initial level is only
 * clamped and applied.
 */
using UnityEngine;

public class PowerManagement : MonoBehaviour
{
	[System.Serializable]
	public struct CpuGpuMatrix
	{
		public int cpu;
		public int gpu;
	}

	[Header ("Levels Settings")]
	public CpuGpuMatrix[] Matrices;
	public int CurrentLevel = 0;

	[Header ("Current Levels")]
	public int CpuLevel = -1;
	public int GpuLevel = -1;

	[Header ("Update Settings")]
	public float RefreshTime = 3.0f;
	public int MinFPS = 45;
	public int MaxFPS = 55;

	private float currentTimeElapsed = 0.0f;
	private int currentFrameCount = 0;


	//
	//
	// MonoBehaviour
	//
	//

	private void Awake()
	{
		if (Application.platform != RuntimePlatform.Android)
			enabled = false;
	}

	private void Start()
	{
		UpdateLevels ((MinFPS + MaxFPS) / 2);
	}

	private void Update()
	{
		currentTimeElapsed += Time.deltaTime;
		currentFrameCount++;

		if (currentTimeElapsed >= RefreshTime)
		{
			// For example, 150 frames in 3 s gives 50 FPS, which is inside 45 to 55, so the level
			// stays the same.
			float currentFps = currentFrameCount / currentTimeElapsed;
			UpdateLevels ((int)currentFps);

			currentTimeElapsed = 0.0f;
			currentFrameCount = 0;
		}
	}


	//
	//
	// Methods
	//
	//

	private void UpdateLevels (int _fps)
	{
		if (_fps < MinFPS)
			++CurrentLevel;

		if (_fps > MaxFPS)
			--CurrentLevel;

		if (CurrentLevel < 0)
			CurrentLevel = 0;

		// Matrices needs at least one entry; otherwise the clamp gives -1 and the indexing below
		// fails.
		if (CurrentLevel >= Matrices.Length)
			CurrentLevel = Matrices.Length - 1;

		OVRPlugin.cpuLevel = CpuLevel = Matrices[CurrentLevel].cpu;
		OVRPlugin.gpuLevel = GpuLevel = Matrices[CurrentLevel].gpu;
	}
}
