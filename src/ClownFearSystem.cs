/*
 * Drives the clown each frame. A frustum test plus a raycast decide whether the clown sees the
 * player, which drains mental health and sets the looping audio volume, and the clown turns toward
 * the player. When mental health reaches zero, InitScreamer attaches the clown to the camera
 * holder and DoScreamer3 plays the jump scare. After that, LaunchDeath either loads the credits or
 * hands over to DoDeath, which fades the death sound and reloads the level. UpdateArea handles the
 * same-room drain, and StartScreamyApparition begins a short apparition; the shared Screamer flag
 * stops the drains and volume changes once the scare has begun.
 */
using UnityEngine;

public class ClownFearSystem : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; if several clowns exist, the last one to wake wins.
    /// </summary>
    public static ClownFearSystem Instance = null;

										#region General Settings
	[Header("ClownFearSystem - General Settings")]
	[Space(10)]
				/// <summary>
				/// Multiplier for Mental Health penalty when player looks at the clown
				/// </summary>
				[Space(10)]
				public float HorrorDirectRatio	= 1.0f;
				/// <summary>
				/// Multiplier for Mental Health penalty when clown looks at player
				/// </summary>
				public float HorrorIndirectRatio = 0.75f;

				public AudioClip ScreamerAudio;
                public AudioClip FxSoundOnLooking;

                //ray by offset
                public LayerMask LayerRaycastDetection;
                public float RaycastClownYOffset = 2.0f;

			    /// <summary>
			    /// IsClownVisible sets IsLooking each frame, and the end of LookAtUpdate copies it
			    /// into lastIsLooking, so comparing the two in OnIndirectLook detects the first
			    /// frame of sight.
			    /// </summary>
			    private bool IsLooking = false;
			    private bool lastIsLooking = false;

                private bool ending = false;

                private float horrorLevel = 0.0f;
                private Transform ParentDuringScreamer;

                private Collider clownCollider;
                private AudioSource sourceAudio;
                private Transform playerTransform;
                private Transform cameraTransform;

			    public bool Screamer = false;
			    private bool soundScream = false;
				private float timerScreamer;
				private float delay = 0f;
				/// <summary>
				/// Seconds of held input counted by DoScreamer3; the scare waits until this reaches
				/// half of delay.
				/// </summary>
				private float playerWalk;

                private bool ScreamerSound = false;
    #endregion

										#region Area fear settings
		[Header("ClownFearSystem - Area Fear Settings")]
		[Space(10)]
			[Space(10)]
			public bool AreaActive = false;
			[Range(1f, 100f)]
			public float AreaForce = 50.0f;
			private float playerPresenceTime = 0.0f;

			private PlayerMentalHealth myPlayerMentalHealth;
			private OcclusionCullingByChunk tracker;

    #endregion

										#region Screamer settings
		[Space(10)]
		[Header("ClownFearSystem - Screamer Settings")]
		[Space(10)]
			public bool LookAtActive = true;

			/// <summary>
			/// The X Max Amplitude of screamer tilt animation
			/// </summary>
			[Range(0.01f, 0.05f)]
			public float ScreamerAmplitudeX = 0.1f;
			/// <summary>
			/// The Y position of screamer
			/// </summary>
			[Range(-3f, -1f)]
			public float ScreamerPosY = -2.7f;
			/// <summary>
			/// The Z position of screamer
			/// </summary>
			[Range(0f, 1f)]
			public float ScreamerPosZ = 0.35f;
			/// <summary>
			/// Min delay before appears
			/// </summary>
			[Range(0f, 5f)]
			public float DelayMin = 1f;
			/// <summary>
			/// Max delay before appears
			/// </summary>
			[Range(1f, 10f)]
			public float DelayMax = 1f;
			/// <summary>
			/// Speed of screamy appearance (No animation in this case)
			/// </summary>
			[Range(0.01f, 1f)]
			public float ScreamerSpeed = 0.15f;
			/// <summary>
			/// Speed of screamer appearance (if this one has animation)
			/// </summary>
			[Range(0.01f, 1f)]
			public float ScreamerApparitionSpeed = 0.75f;
    #endregion

										#region Death settings
		[Header("ClownFearSystem - Death")]
		[Space(10)]
			public float DeathDuration = 5.0f;
			/// <summary>
			/// Speed of ripping sound effect
			/// </summary>
			public float RippingTime = 0.25f;
			public float AudioDeathMaxVolume = 0.5f;
			public AudioClip AudioDeath;
			private float timerDeath	= 0.0f;
			private bool deathActive		= false;
    #endregion

										#region Looking methods
		/// <summary>
		/// Set the clown look at player (without y)
		/// </summary>
		public void LookAtThePlayer() {
			// Only the yaw follows the camera, since using the clown's own height keeps it
			// upright. The turn is skipped while BCSActions reports it is active.
			if (!BCSActions.Instance.GetIsActive()) {
				transform.LookAt(new Vector3(cameraTransform.position.x, transform.position.y, cameraTransform.position.z));
			}
		}

        public bool GetIsLooking()
        {
            return IsLooking;
        }

        /// <summary>
        /// Callback for Directly looking start
        /// </summary>
        public void OnDirectLookStart()
        {
			if (!Screamer) {
				PlayerMentalHealth.Instance.RemoveMentalHealth(Time.deltaTime * HorrorDirectRatio);
			}
        }

        /// <summary>
        /// Callback for directly looking update
        /// </summary>
        public void OnDirectLookUpdate() {
			if (!Screamer) {
				if (sourceAudio.volume <= 1f) {
					sourceAudio.volume += Time.deltaTime*2;
				}
				PlayerMentalHealth.Instance.RemoveMentalHealth(Time.deltaTime * HorrorDirectRatio);
			}
        }

        public void OnIndirectLook()
        {
            IsLooking = true;

			if (!Screamer) {
				// The clip is reassigned only on the first frame of a look, not on every frame.
				if (lastIsLooking != IsLooking) {
					sourceAudio.clip = FxSoundOnLooking;
				}
				if (sourceAudio.volume <= 1f) {
					// The volume follows lost mental health: the lower the player's health, the
					// louder the loop.
					sourceAudio.volume = (100 - PlayerMentalHealth.Instance.GetMentalHealth()) / 100;
				}
				PlayerMentalHealth.Instance.RemoveMentalHealth(Time.deltaTime * HorrorIndirectRatio);

			}
        }

        public void OnDirectLookEnd()
        {
        }
    #endregion

										#region Screamers methods
		public void ForcePlayerWalk(float _value) {
			playerWalk = _value;
		}

		public void SetAreafear(bool _value) {
			AreaActive = _value;
		}

		public void InitScreamer() {
			Screamer = true;

			// Full volume stays in place for the scare sounds, because the look and area code stop
			// changing it once Screamer is true. The collider becomes a trigger, so it no longer
			// blocks movement.
			sourceAudio.volume = 1f;
			sourceAudio.Stop();

			ClownManager.Instance.SetIsScreaming(true);
			GetComponent<BoxCollider>().isTrigger = true;

			ClownManager.Instance.GetAnimManager().ClownState = eCLOWNANIMSTATE.eSCREAMER;
			// Setting parent keeps the world position, so the local values below put the clown 300
			// units above the camera holder, out of view, until the scare moves it.
			transform.parent = ParentDuringScreamer;
			transform.localPosition = new Vector3(0f, 300f, 0.35f);
			transform.localEulerAngles = new Vector3(0f, 180f, 0f);
			playerWalk = 0;
			// Random.Range with floats can return either bound, so with the defaults of 1 and 1
			// the delay is always 1.
			delay = Random.Range(DelayMin, DelayMax);
		}

		/// <summary>
		/// Waits delay seconds, then shakes the clown in front of the camera and plays sound "4"
		/// once. The level reloads three seconds after the clown appears.
		/// </summary>
		public void DoScreamer() {
			timerScreamer += Time.deltaTime;
			PlayerMentalHealth.Instance.SetMentalHealth(100f, true);
			if (timerScreamer >= delay) {
				Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
				right.y = ScreamerPosY;
				right.z = ScreamerPosZ;
				transform.localPosition = right;
				if (!soundScream) {
					soundScream = true;
					BCSActions.Instance.PlaySound("4");
				}
				transform.localEulerAngles = new Vector3(0, 180, 0);
				PlayerMentalHealth.Instance.SetMentalHealth(50f, true);
			}
			if (timerScreamer >= delay + 3.0f) {
				Screamer = true;
                ClownManager.Instance.SetIsScreaming(false);
                Application.LoadLevel(Application.loadedLevel);
			}
		}

		public void DoScreamer2() {
			timerScreamer += Time.deltaTime;
			PlayerMentalHealth.Instance.SetMentalHealth(100f, true);
            if (!ScreamerSound)
            {
                sourceAudio.clip = FxSoundOnLooking;
                sourceAudio.Play();
                ScreamerSound = true;
            }

			// The clown jumps closer in steps, each shown only inside a 0.1 s window. With
			// ScreamerSpeed 0.15 it sits 10 units further out at 0.15 s, 7.5 at 0.3 s and 5 at
			// 0.45 s, reaches its final spot from 0.6 s, and the level reloads at 2.1 s.
			if (timerScreamer >= ScreamerSpeed && timerScreamer <= ScreamerSpeed + 0.1f) {
				Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
				right.y = ScreamerPosY;
                right.z = ScreamerPosZ + 10f;
				transform.localPosition = right;
			}

			if (timerScreamer >= ScreamerSpeed * 2.0f && timerScreamer <= ScreamerSpeed * 2.0f + 0.1f) {
				Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
				right.y = ScreamerPosY;
				right.z = ScreamerPosZ + 7.5f;
				transform.localPosition = right;
			}

			if (timerScreamer >= ScreamerSpeed * 3.0f && timerScreamer <= ScreamerSpeed * 3.0f + 0.1f) {
				Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
				right.y = ScreamerPosY;
				right.z = ScreamerPosZ + 5f;
				transform.localPosition = right;
			}

			if (timerScreamer >= ScreamerSpeed * 4.0f ) {
				Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
				right.y = ScreamerPosY;
				right.z = ScreamerPosZ;
				transform.localPosition = right;
				if (!soundScream) {
					soundScream = true;
					sourceAudio.clip = ScreamerAudio;
					sourceAudio.Play();
				}
				transform.localEulerAngles = new Vector3(0, 180, 0);
				PlayerMentalHealth.Instance.SetMentalHealth(50f, true);
			}
			if (timerScreamer >= ScreamerSpeed * 4.0f + 1.5f) {
				Screamer = true;
                ClownManager.Instance.SetIsScreaming(false);
                Application.LoadLevel(Application.loadedLevel);
			}
		}

		public void DoScreamer3() {
			PlayerMentalHealth.Instance.SetMentalHealth(60f, true);
			BGMManager.Instance.StopMusic();
			// Every frame the clown is parked 1000 units above its parent. It is brought in below
			// only after the player has held keys for delay / 2 seconds; with a delay of 1, that
			// is half a second of held input.
			transform.localPosition = new Vector3(0, 1000f, 0f);	
			if (Input.anyKey) {
				playerWalk += Time.deltaTime;
			}
			if (playerWalk >= delay/2) {
					timerScreamer += Time.deltaTime;
					if (timerScreamer <= ScreamerApparitionSpeed) {
						Vector3 right = new Vector3(0, 0, 0);
						right.y = ScreamerPosY;
						right.z = ScreamerPosZ;
						transform.localPosition = right;
						// During ScreamerApparitionSpeed the clown tilts upright: with the default
						// 0.75 it starts near -67.5 degrees on X and Z and reaches 0 as the timer
						// reaches 0.75.
						transform.localRotation = Quaternion.Euler(-90 * (ScreamerApparitionSpeed - timerScreamer), 180, -90 * (ScreamerApparitionSpeed - timerScreamer));
					}
					else {
							PlayerMentalHealth.Instance.SetMentalHealth(50f, true);
							transform.localRotation = Quaternion.Euler(0, 180, 0);
							// The scream and the stun start only once, on the first frame after
							// the tilt ends.
							if (!soundScream) {
								soundScream = true;
								sourceAudio.clip = ScreamerAudio;
								sourceAudio.Play();
								PlayerMentalHealth.Instance.SetIsStun(true);
							}
							Vector3 right = cameraTransform.right * Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX);
							right.y = ScreamerPosY;
							right.z = ScreamerPosZ;
							transform.localPosition = right;
					}
			}
			// With the defaults this fires once timerScreamer passes 2.1 s. The deathActive check
			// keeps LaunchDeath to a single run even though this test passes on every later frame.
			if (timerScreamer >= ScreamerSpeed * 4.0f + 1.5f) {
				Screamer = true;
                ClownManager.Instance.SetIsScreaming(false);
				if (!deathActive)
				{
					LaunchDeath();
				}
			}
		}
    #endregion

										#region Death methods
		public void LaunchDeath() {
			// With ending set, the credits load at once and no death sequence runs; otherwise
			// DoDeath counts down from DeathDuration on each later Update.
			if (ending) {
				sourceAudio.Stop();
				Application.LoadLevel("Credits");
			}
			else {
				timerDeath = DeathDuration;
				sourceAudio.clip = AudioDeath;
				sourceAudio.Play();
				BGMManager.Instance.SetOFFDelayed(1f);
				deathActive = true;
			}
		}

		public void DoDeath() {
            timerDeath -= Time.deltaTime;
			PlayerMentalHealth.Instance.SetMentalHealth(0f, true);
            sourceAudio.volume = timerDeath >= 0 ? AudioDeathMaxVolume : 0f;

            // In the last RippingTime fraction of the countdown, pitch and volume fall together to
            // zero. With 5 s and 0.25 that is the final 1.25 s; at 0.625 s left the pitch is 0.5
            // and the volume is half of AudioDeathMaxVolume.
            if (timerDeath < DeathDuration * RippingTime && timerDeath >= 0) {

                sourceAudio.pitch = timerDeath / (DeathDuration * RippingTime);
                sourceAudio.volume = timerDeath / (DeathDuration * RippingTime) * AudioDeathMaxVolume;
            }
            // The level reloads one second after the countdown reaches zero, six seconds after
            // launch with the defaults.
            if (timerDeath < -1) {
                Application.LoadLevel(Application.loadedLevel);
            }
		}
    #endregion

										#region Screamy Apparition
		float screamyApparitionTeleportDuration	= 0.1f;
		/// <summary>
		/// Starting at -1 keeps the glide from running until StartScreamyApparition sets the timer.
		/// </summary>
		float screamyApparitionTeleportTimer		= -1f;

		float clownInFrontDuration					= 1f;
		float clownInFrontTimer						= -1f;

		Vector3 localPosBckp;
		Quaternion localRotBckp;
		Transform parentBckp;

		Vector3 localPosF;
		Quaternion localRotF;

		bool isScreamyInProgress					= false;
		bool clownInFrontOfPlayer					= false;

		public void StartScreamyApparition() {
			isScreamyInProgress = true;
			parentBckp = transform.parent;
			transform.parent = ParentDuringScreamer;

			// These backups are read after reparenting, so they are relative to
			// ParentDuringScreamer; that is why they are restored before the parent is switched
			// back.
			localPosBckp = transform.localPosition;
			localRotBckp = transform.localRotation;

			localPosF = new Vector3(-0.075f, ScreamerPosY+0.1f, ScreamerPosZ + 0.05f);
			localRotF = Quaternion.Euler(0, 180, 0);

			ClownManager.Instance.GetAnimManager().ClownState = eCLOWNANIMSTATE.eIDLE;

			screamyApparitionTeleportTimer = screamyApparitionTeleportDuration;
			// The area drain pauses during the apparition and is turned back on when it ends.
			AreaActive = false;
		}

		public void UpdateScreamyApparition() {
			PlayerMentalHealth.Instance.SetMentalHealth(50.0f, false);

			if (screamyApparitionTeleportTimer >= 0) {				
				screamyApparitionTeleportTimer -= Time.deltaTime;
				// t runs from 0 to 1 over the 0.1 s glide: with 0.05 s left it is 0.5. On the last
				// frame it may pass 1, which Lerp and Slerp clamp.
				float t = 1 - screamyApparitionTeleportTimer / screamyApparitionTeleportDuration;
				transform.localRotation = Quaternion.Slerp(localRotBckp, localRotF,t);
				transform.localPosition = Vector3.Lerp(localPosBckp, localPosF, t);

				if (screamyApparitionTeleportTimer < 0) {
					clownInFrontTimer = clownInFrontDuration;
					clownInFrontOfPlayer = true;
				}
			}

			if (clownInFrontOfPlayer) {
				clownInFrontTimer -= Time.deltaTime;
				transform.localRotation = localRotF;
				transform.localPosition =
					new Vector3(
						localPosF.x + Random.Range(-ScreamerAmplitudeX, ScreamerAmplitudeX), 
						localPosF.y, 
						localPosF.z);

				// During the last 0.1 s in front, a burst of 250 smoke is requested on every frame
				// of that window.
				if (clownInFrontTimer>=0 && clownInFrontTimer<0.1f) {
					ClownManager.Instance.GetClownSmoke().MakeBurst(250);
				}

				if (clownInFrontTimer < 0) {
					//replacing clown in his hiding place
					transform.localPosition = localPosBckp;
					transform.localRotation = localRotBckp;
					transform.parent = parentBckp;

					ClownManager.Instance.MakeClownDisappear();

					//allowing other events
					isScreamyInProgress = false;
					clownInFrontOfPlayer = false;
					AreaActive = true;
				}
			}			
		}
    #endregion


	public static bool ClownInVision = false;

	/// <summary>
	/// Visibility is reported through ClownInVision and IsLooking; the method returns false on
	/// every path. The ray starts RaycastClownYOffset above the clown's pivot and aims at the
	/// camera, ignoring trigger colliders. Only a hit on an object tagged Player counts as sight.
	/// </summary>
	public bool IsClownVisible() {
		ClownInVision = false;

		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(PlayerInstance.Camera);

        if (GeometryUtility.TestPlanesAABB(planes, clownCollider.bounds))
		{
			Vector3 origin = transform.position;
            origin.y += RaycastClownYOffset;
			Vector3 endPos = PlayerInstance.CameraTransform.position - origin;
			Ray ray = new Ray(origin, endPos);
			Debug.DrawRay (origin, endPos, Color.red);
			RaycastHit hit = new RaycastHit();

			if(Physics.Raycast(ray, out hit, Mathf.Infinity, LayerRaycastDetection, QueryTriggerInteraction.Ignore))
            {
				if (hit.transform.tag == "Player") {
					OnIndirectLook ();
					ClownInVision = true;
				} else {
					// When the player is not seen, the volume still follows lost mental health and
					// IsLooking is cleared.
					if (!Screamer) {
						sourceAudio.volume = (100 - PlayerMentalHealth.Instance.GetMentalHealth ()) / 100;
					}
					IsLooking = false;
				}
            }
        }
		else
		{
			if (!Screamer) {
				sourceAudio.volume = (100 - PlayerMentalHealth.Instance.GetMentalHealth ()) / 100;
			}
			IsLooking = false;
		}

		return false;
	}	

	private bool CheckPlayerPresence() {
		//Get if clown is already this room

		int clownRoom	= tracker.ClownActualRoom;
		int playerRoom = tracker.PlayerActualRoom;

		// Room indices come from the occlusion tracker. Start sets the clown's room to -1, so
		// until that changes the player counts as present only in room -1.
		if (clownRoom == playerRoom) {
			return true;
		}
        
		return false;
	}

	private void UpdateArea() {
		if (CheckPlayerPresence() && !myPlayerMentalHealth.GetIsHidden()) {
			//enter only if the player is in the same room
			playerPresenceTime += Time.deltaTime;
			// The drain grows with time spent in the room: after 2 s at force 50, it removes
			// 0.1 per second.
			float horrorPoints = playerPresenceTime * AreaForce * 0.001f * Time.deltaTime;
			myPlayerMentalHealth.RemoveMentalHealth(horrorPoints);

			if (sourceAudio.volume <= 1f && !Screamer) {
				sourceAudio.volume += Time.deltaTime;
			}

		}
		else if (PlayerMentalHealth.Instance.GetMentalHealth() >= 0 && !Screamer) {
			playerPresenceTime = 0;
		}

		// Whichever check sees zero health first calls InitScreamer, and Screamer then keeps it
		// from running again.
		if (PlayerMentalHealth.Instance.GetMentalHealth() <= 0 && !Screamer)
		{
			InitScreamer();
		}
	}

    /// <summary>
    /// Sets the ending board for stats segment and then go to credits
    /// </summary>
    /// <param name="_value">If set to <c>true</c> [value].</param>
    public void SetEnding(bool _value) {
        ending = _value;
    }

	private void LookAtUpdate() {
		if (!Screamer)		{
			LookAtThePlayer();
		}

		if (PlayerMentalHealth.Instance.GetMentalHealth() <= 0 && !Screamer) {
			InitScreamer();
		}

		// Once Screamer is set, DoScreamer3 runs every frame, including the frame on which
		// InitScreamer was called.
		if (Screamer) {
			DoScreamer3();
		}

		lastIsLooking = IsLooking;
	}

    void Awake() {
        Instance = this; 
	}

	// Use this for initialization
	void Start () {
		playerTransform					= PlayerInstance.PlayerTransform;
		cameraTransform					= PlayerInstance.CameraTransform;

		myPlayerMentalHealth			= PlayerMentalHealth.Instance;
		tracker							= OcclusionCullingByChunk.Instance;

		clownCollider					= GetComponent<Collider>();

		ParentDuringScreamer = PlayerRaycaster.Instance.transform;

        sourceAudio = GetComponent<AudioSource>();
        tracker.SetClownActualRoom(-1);

        // The loop starts at volume 0, so the look and area code only need to raise it.
        sourceAudio.volume = 0;
        sourceAudio.loop = true;
        sourceAudio.clip = FxSoundOnLooking;
        sourceAudio.Play();
	}

	// Update is called once per frame
	void Update () {
		IsClownVisible();

		LookAtUpdate();

		if (AreaActive)
			UpdateArea();

		if (deathActive)
		{
			DoDeath();
		}

		if (isScreamyInProgress) {
			UpdateScreamyApparition();
		}
	}		
}
