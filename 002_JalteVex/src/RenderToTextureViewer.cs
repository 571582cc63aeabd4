/*
 * Renders a preview of store items into a RenderTexture through a child camera. Each Update
 * advances every entry in activeItems through a per-item state machine: first a countdown
 * (stateOffset), then an optional settle back to the origin (stateDirty), then transitionIn, idle,
 * transitionOut, buyItem or sellItem. Items are removed when their exit, buy or sell animation
 * ends. The newest item, last in activeItems, chooses which decor slides in and takes horizontal
 * drag rotation from left-mouse input inside dragRect. Activating another item sends the previous
 * one out, and buying or selling plays a vertex-based particle burst while a copy of the item
 * queues to enter. Start leaves the viewer disabled, and GetResult returns null until an
 * ActivateStoreItem call enables it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RenderToTextureViewer : MonoBehaviour
{
	public bool DebugMode;
	/// <summary>
	/// Replaced by the screen size in Awake; InitTargetTexture rebuilds the texture whenever its
	/// size differs from captureWidth and captureHeight.
	/// </summary>
	public int captureWidth = 256;
	public int captureHeight = 256;
	public float renderTargetFrameRate = 30f;
	private RenderTexture resultTexture;
	/// <summary>
	/// Ordered list: the last element is the current item, and earlier ones are still playing exit,
	/// buy or sell animations until ApplyVisualStyle removes them.
	/// </summary>
	private List<VisualizedStoreItem> activeItems = new List<VisualizedStoreItem>();
	private Camera renderCamera;
	/// <summary>
	/// One decor transform per DecorType. It is filled in InitDecors only when a "Decors" child
	/// exists; DecorType.none is never a key.
	/// </summary>
	private Dictionary<VisualizedStoreItem.DecorType, Transform> decors = new Dictionary<VisualizedStoreItem.DecorType, Transform>();
	/// <summary>
	/// Local positions that ApplyDecorTransition eases decors between: the shown spot and the
	/// parked spot.
	/// </summary>
	private Vector3 decorInPosition = new Vector3(0f, 0f, 155f);
	private Vector3 decorOutPosition = new Vector3(0f, -700f, 450f);
	private Transform snapPointAir;
	private Transform snapPointFloor;
	private float shadowHeight;
	private ParticleSystem buyItemParticles;
	private ParticleSystem sellItemParticles;
	/// <summary>
	/// Horizontal mouse speed at release, in pixels per second; Update turns it into decaying spin
	/// after the button is let go.
	/// </summary>
	private float dragVelocity;
	/// <summary>
	/// Accumulated yaw in degrees, shared by all items and applied by the idle styles; reset to 0
	/// whenever a new item enters.
	/// </summary>
	private float dragRotationY;
	/// <summary>
	/// Dead zone in pixels, measured from the press point, before dragging starts to rotate.
	/// </summary>
	private float dragMinDistance = 10f;
	private float dragSpeed = 0.65f;
	/// <summary>
	/// Expected in GUI coordinates with a top-left origin, since ValidateDragRect flips the mouse Y
	/// before testing.
	/// </summary>
	private Rect dragRect;
	/// <summary>
	/// Vector2.zero means no drag is in progress; MouseDown sets it only for presses inside
	/// dragRect, and ResetDragging clears it.
	/// </summary>
	private Vector2 dragMouseDownPos;
	private Vector2 dragMouseMovePosOld;
	private Vector2 dragMouseMovePosNew;
	private float panRotation;
	
	public bool isEnabled
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Looks up children by name. A missing emitter or camera leaves its field null, and the
	/// null-guarded paths below then skip it. The texture and decors are built here, so they exist
	/// before Start calls Disable.
	/// </summary>
	private void Awake()
	{
		this.captureWidth = Screen.width;
		this.captureHeight = Screen.height;
		Transform transform = base.transform.Find("ParticleEmitters");
		if (transform != null)
		{
			Transform transform2 = transform.Find("SellItemParticleEmitter");
			if (transform2 != null)
			{
				this.sellItemParticles = transform2.GetComponentInChildren<ParticleSystem>();
			}
			Transform transform3 = transform.Find("BuyItemParticleEmitter");
			if (transform3 != null)
			{
				this.buyItemParticles = transform3.GetComponentInChildren<ParticleSystem>();
			}
		}
		// Newly activated items are parented here: airplaneDefault items to the air point, all
		// others to the floor point.
		this.snapPointAir = base.transform.FindChild("SnapPointAir");
		this.snapPointFloor = base.transform.FindChild("SnapPointFloor");
		Transform transform4 = base.transform.Find("RenderToTextureCamera");
		if (transform4 != null)
		{
			this.renderCamera = transform4.gameObject.GetComponent<Camera>();
		}
		this.InitTargetTexture();
		this.InitDecors();
	}
	
	/// <summary>
	/// isEnabled is forced to true first so that the guard in Disable passes and the camera,
	/// emitters and decors really get switched off.
	/// </summary>
	private void Start()
	{
		this.isEnabled = true;
		this.Disable();
	}
	
	/// <summary>
	/// The RenderTexture is created by this component, so it is released here.
	/// </summary>
	public void OnDestroy()
	{
		if (this.resultTexture != null)
		{
			GameObject.Destroy(this.resultTexture);
		}
		this.resultTexture = null;
	}
	
	public void ActivateStoreItem(AEStoreItemType itemType, string Key, bool specialDecor)
	{
		this.Enable();
		this.ActivateGameObject(new VisualizedStoreItem(itemType, Key, specialDecor));
	}
	
	public void ActivateStoreItem(VisualizedStoreItem visualizedItem)
	{
		this.Enable();
		this.ActivateGameObject(visualizedItem);
	}
	
	/// <summary>
	/// The newest item only begins its exit here; it stays in activeItems until ApplyTransitionOut
	/// reports that it is done.
	/// </summary>
	public void DeactivateActiveItem()
	{
		if (this.activeItems.Count > 0)
		{
			this.DeactivateItem(this.activeItems[this.activeItems.Count - 1]);
		}
	}
	
	/// <summary>
	/// Runs only on the disabled-to-enabled change. It turns the camera and emitters back on and
	/// parks every decor hidden at the out position, so the chosen one slides in from there.
	/// </summary>
	private void Enable()
	{
		if (!this.isEnabled)
		{
			this.isEnabled = true;
			if (this.renderCamera != null)
			{
				this.renderCamera.gameObject.SetActive(true);
			}
			if (this.buyItemParticles != null)
			{
				this.buyItemParticles.gameObject.SetActive(true);
			}
			if (this.sellItemParticles != null)
			{
				this.sellItemParticles.gameObject.SetActive(true);
			}
			foreach (KeyValuePair<VisualizedStoreItem.DecorType, Transform> keyValuePair in this.decors)
			{
				keyValuePair.Value.transform.localPosition = this.decorOutPosition;
				keyValuePair.Value.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Unlike DeactivateActiveItem, this disposes every item at once with no exit animation and
	/// clears both emitters, so nothing lingers when the viewer is next enabled.
	/// </summary>
	public void Disable()
	{
		if (this.isEnabled)
		{
			this.isEnabled = false;
			if (this.renderCamera != null)
			{
				this.renderCamera.gameObject.SetActive(false);
			}
			foreach (VisualizedStoreItem visualizedStoreItem in this.activeItems)
			{
				visualizedStoreItem.Dispose();
			}
			this.activeItems.Clear();
			foreach (KeyValuePair<VisualizedStoreItem.DecorType, Transform> keyValuePair in this.decors)
			{
				keyValuePair.Value.transform.localPosition = this.decorOutPosition;
				keyValuePair.Value.gameObject.SetActive(false);
			}
			if (this.renderCamera != null)
			{
				this.renderCamera.gameObject.SetActive(false);
			}
			if (this.buyItemParticles != null)
			{
				this.buyItemParticles.Clear();
				this.buyItemParticles.gameObject.SetActive(false);
			}
			if (this.sellItemParticles != null)
			{
				this.sellItemParticles.Clear();
				this.sellItemParticles.gameObject.SetActive(false);
			}
		}
	}
	
	public VisualizedStoreItem BuyActiveItem(bool specialDecor)
	{
		return this.BuyOrSellItemActiveItem(VisualizedStoreItem.VisualizeState.buyItem, specialDecor);
	}
	
	public VisualizedStoreItem SellActiveItem(bool specialDecor)
	{
		return this.BuyOrSellItemActiveItem(VisualizedStoreItem.VisualizeState.sellItem, specialDecor);
	}
	
	/// <summary>
	/// Returns the newest item, or null when the list is empty. If any item is already buying or
	/// selling, only the newest item's decor is updated, so repeated calls during an animation do
	/// not start a second one.
	/// </summary>
	private VisualizedStoreItem BuyOrSellItemActiveItem(VisualizedStoreItem.VisualizeState state, bool specialDecor)
	{
		if (this.activeItems.Count > 0)
		{
			VisualizedStoreItem visualizedStoreItem = this.activeItems[this.activeItems.Count - 1];
			// Checks every item, not just the newest, because a buying or selling item stays in
			// the list until its animation finishes.
			if (this.activeItems.FindIndex((VisualizedStoreItem obj) => obj.state == VisualizedStoreItem.VisualizeState.buyItem || obj.state == VisualizedStoreItem.VisualizeState.sellItem) != -1)
			{
				visualizedStoreItem.SetDecorType(specialDecor);
				return visualizedStoreItem;
			}
			else
			{
				// stateDirty true makes the item first ease back to the origin before the buy or
				// sell motion starts. forceUpdate cancels any pending delay and applies one frame
				// immediately.
				this.ChangeState(visualizedStoreItem, state, true, true);
				VisualizedStoreItem visualizedStoreItem2 = new VisualizedStoreItem(visualizedStoreItem.itemType, visualizedStoreItem.itemKey, specialDecor);
				// The copy waits 2.5 seconds (counted down in ApplyVisualStyle) before it appears
				// under the same snap point as the item being bought or sold.
				visualizedStoreItem2.stateOffset = 2.5f;
				if (visualizedStoreItem.transform != null)
				{
					this.InitNewItem(visualizedStoreItem2, visualizedStoreItem.transform.parent);
				}
				this.dragRotationY = 0f;
				// Sets the flag directly instead of calling Enable, so the camera, emitter and
				// decor activation states are left as they are.
				this.isEnabled = true;
				return visualizedStoreItem;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Callers should fetch the texture through this method, because it may be recreated here when
	/// missing or resized.
	/// </summary>
	public RenderTexture GetResult()
	{
		if (!this.isEnabled)
		{
			return null;
		}
		this.InitTargetTexture();
		return this.resultTexture;
	}
	
	private void InitTargetTexture()
	{
		if (this.resultTexture == null || this.resultTexture.width != this.captureWidth || this.resultTexture.height != this.captureHeight)
		{
			if (this.resultTexture != null)
			{
				GameObject.Destroy(this.resultTexture);
			}
			// 24-bit depth buffer with 8-bit ARGB color.
			this.resultTexture = new RenderTexture(this.captureWidth, this.captureHeight, 24, RenderTextureFormat.ARGB32);
			// The camera must be pointed at each new texture, otherwise it would keep rendering
			// into the destroyed one.
			this.renderCamera.targetTexture = this.resultTexture;
		}
	}
	
	public void SetDragRect(Rect drawRect)
	{
		this.dragRect = drawRect;
	}
	
	/// <summary>
	/// Handles the left button only. Down, up and held are exclusive within one frame, so no move
	/// sample is recorded on the press or release frame.
	/// </summary>
	private void UpdateDraggingInput()
	{
		if (Input.GetMouseButtonDown(0))
		{
			this.MouseDown(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			this.MouseUp(Input.mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			this.MouseMove(Input.mousePosition);
		}
	}
	
	private void MouseDown(Vector2 mouseScreenPos)
	{
		if (this.ValidateDragRect(mouseScreenPos))
		{
			this.dragMouseMovePosNew = mouseScreenPos;
			this.dragMouseMovePosOld = mouseScreenPos;
			this.dragMouseDownPos = mouseScreenPos;
		}
	}
	
	/// <summary>
	/// Ignores movement while the newest item is animating rather than idle. Shifting New into Old
	/// keeps the latest per-frame delta, which Update and MouseUp read.
	/// </summary>
	private void MouseMove(Vector2 mouseScreenPos)
	{
		if (this.activeItems.Count > 0 && this.activeItems[this.activeItems.Count - 1].state != VisualizedStoreItem.VisualizeState.idle)
		{
			return;
		}
		this.dragMouseMovePosOld = this.dragMouseMovePosNew;
		this.dragMouseMovePosNew = mouseScreenPos;
	}
	
	/// <summary>
	/// Velocity comes from the last two move samples, not the release position. Example: Old.x 300,
	/// New.x 320, deltaTime 0.02 gives (300 - 320) / 0.02 = -1000 px/s.
	/// </summary>
	private void MouseUp(Vector2 mouseScreenPos)
	{
		if (this.dragMouseDownPos != Vector2.zero)
		{
			this.dragVelocity = (this.dragMouseMovePosOld.x - this.dragMouseMovePosNew.x) / Time.deltaTime;
		}
		this.ResetDragging();
	}
	
	private void ResetDragging()
	{
		this.dragMouseMovePosOld = Vector2.zero;
		this.dragMouseMovePosNew = Vector2.zero;
		this.dragMouseDownPos = Vector2.zero;
	}
	
	/// <summary>
	/// Input.mousePosition has a bottom-left origin; flipping Y matches dragRect's top-left origin.
	/// Example: screen height 1080, mouse y 100 becomes 980.
	/// </summary>
	private bool ValidateDragRect(Vector2 mouseScreenPos)
	{
		mouseScreenPos.y = (float)Screen.height - mouseScreenPos.y;
		return this.dragRect.Contains(mouseScreenPos);
	}
	
	/// <summary>
	/// The delay is copied from the outgoing item before DeactivateItem resets that item's
	/// stateOffset to 0. The new item then waits 0.75 s longer than the old one if the old one was
	/// idle, or 0.25 s longer otherwise. Example: old idle with offset 0, so the new item appears
	/// 0.75 s later.
	/// </summary>
	private VisualizedStoreItem ActivateGameObject(VisualizedStoreItem activeItem)
	{
		if (this.activeItems.Count > 0)
		{
			VisualizedStoreItem visualizedStoreItem = this.activeItems[this.activeItems.Count - 1];
			activeItem.stateOffset = visualizedStoreItem.stateOffset;
			if (visualizedStoreItem.state == VisualizedStoreItem.VisualizeState.idle)
			{
				activeItem.stateOffset += 0.75f;
			}
			else
			{
				activeItem.stateOffset += 0.25f;
			}
			this.DeactivateItem(visualizedStoreItem);
		}
		if (activeItem.decorType == VisualizedStoreItem.DecorType.airplaneDefault)
		{
			this.InitNewItem(activeItem, this.snapPointAir);
		}
		else
		{
			this.InitNewItem(activeItem, this.snapPointFloor);
		}
		this.dragRotationY = 0f;
		return activeItem;
	}
	
	/// <summary>
	/// An item with no transform, or no parent snap point, is not added to activeItems, so Update
	/// never shows or removes it. Both the root and the body are reset to the parent's origin
	/// before the item enters.
	/// </summary>
	private void InitNewItem(VisualizedStoreItem item, Transform parent)
	{
		if (item == null || item.transform == null || parent == null)
		{
			return;
		}
		item.transform.parent = parent;
		item.transform.localPosition = Vector3.zero;
		item.transform.localRotation = Quaternion.identity;
		item.bodyTransform.localPosition = Vector3.zero;
		item.bodyTransform.localRotation = Quaternion.identity;
		item.state = VisualizedStoreItem.VisualizeState.transitionIn;
		this.activeItems.Add(item);
	}
	
	/// <summary>
	/// Only an idle item is marked dirty, so it first eases out of any drag, hover or spin pose. An
	/// item caught mid-transition starts its exit from where it is.
	/// </summary>
	private void DeactivateItem(VisualizedStoreItem activeItem)
	{
		if (activeItem != null)
		{
			this.ChangeState(activeItem, VisualizedStoreItem.VisualizeState.transitionOut, activeItem.state == VisualizedStoreItem.VisualizeState.idle, true);
		}
	}
	
	private void RemoveItem(VisualizedStoreItem item)
	{
		if (item == null)
		{
			return;
		}
		if (this.activeItems.Contains(item))
		{
			this.activeItems.Remove(item);
		}
		item.Dispose();
	}
	
	/// <summary>
	/// forceUpdate zeroes stateOffset and runs one ApplyVisualStyle pass in the old state before
	/// switching. The body's current pose is then captured as the start pose that the next state's
	/// lerps begin from.
	/// </summary>
	private void ChangeState(VisualizedStoreItem item, VisualizedStoreItem.VisualizeState visualizeState, bool stateDirty, bool forceUpdate)
	{
		if (item == null)
		{
			return;
		}
		if (forceUpdate)
		{
			item.stateOffset = 0f;
			this.ApplyVisualStyle(item);
		}
		item.state = visualizeState;
		item.statePosition = 0f;
		item.stateStartPos = item.bodyTransform.localPosition;
		item.stateStartScale = item.bodyTransform.localScale;
		item.stateStartRotation = item.bodyTransform.localRotation;
		item.stateDirty = stateDirty;
	}
	
	/// <summary>
	/// Advances each item once per frame while enabled, then slides decors and applies drag or
	/// inertia to dragRotationY.
	/// </summary>
	private void Update()
	{
		if (this.isEnabled)
		{
			if (this.resultTexture != null)
			{
				this.resultTexture.DiscardContents();
			}
			// Runs backward from Count - 1 to 0 because ApplyVisualStyle can remove the current
			// item, and removal does not shift the lower indices still to be visited.
			for (int i = this.activeItems.Count; --i > -1; )
			{
				VisualizedStoreItem item = this.activeItems[i];
				this.ApplyVisualStyle(item);
				// Re-checks the slot because the item at i may have just been removed by its
				// finished animation.
				if (this.DebugMode && i < this.activeItems.Count && this.activeItems[i] == item)
				{
					Vector3[] allVerticesWorldSpace = GameObjectHelper.GetAllVerticesWorldSpace(this.activeItems[i].gameObject, null, false);
					for (int j = 0; j < allVerticesWorldSpace.Length; j++)
					{
						Debug.DrawRay(allVerticesWorldSpace[j], allVerticesWorldSpace[j].normalized, Color.red);
					}
				}
			}
			VisualizedStoreItem visualizedStoreItem = null;
			if (this.activeItems.Count > 0)
			{
				visualizedStoreItem = this.activeItems[this.activeItems.Count - 1];
			}
			// With no items, decorType stays none, which matches no key, so every decor slides
			// out.
			VisualizedStoreItem.DecorType decorType = VisualizedStoreItem.DecorType.none;
			if (visualizedStoreItem != null)
			{
				decorType = visualizedStoreItem.decorType;
			}
			foreach (KeyValuePair<VisualizedStoreItem.DecorType, Transform> keyValuePair in this.decors)
			{
				this.ApplyDecorTransition(keyValuePair.Value, keyValuePair.Key == decorType);
			}
			this.UpdateDraggingInput();
			if (visualizedStoreItem != null && visualizedStoreItem.dragAllowed)
			{
				if (this.dragMouseDownPos != Vector2.zero)
				{
					// Rotation starts only after the pointer is more than 10 px from the press
					// point horizontally. It then follows the per-frame delta at 0.65 degrees per
					// pixel, e.g. a 20 px move to the right gives -13 degrees.
					if (Mathf.Abs(this.dragMouseMovePosNew.x - this.dragMouseDownPos.x) > this.dragMinDistance)
					{
						this.dragRotationY += -(this.dragMouseMovePosNew.x - this.dragMouseMovePosOld.x) * this.dragSpeed;
					}
				}
				else if (Mathf.Abs(this.dragVelocity) > 0f)
				{
					// Inertia uses the same sign and scale as dragging: -1000 px/s at deltaTime
					// 0.02 adds -13 degrees. Lerping by deltaTime * 5 removes about 10% of the
					// speed per frame at that rate, and speeds under 0.1 snap to 0.
					this.dragRotationY += this.dragVelocity * Time.deltaTime * this.dragSpeed;
					this.dragVelocity = Mathf.Lerp(this.dragVelocity, 0f, Time.deltaTime * 5f);
					if (Mathf.Abs(this.dragVelocity) < 0.1f)
					{
						this.dragVelocity = 0f;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// While stateOffset is positive, the call only counts down, and the item stays hidden until
	/// the countdown first reaches zero. After that, the item either eases to the origin
	/// (stateDirty) or runs its state's animation. The shadow is updated on every call regardless.
	/// </summary>
	private void ApplyVisualStyle(VisualizedStoreItem item)
	{
		if (item == null)
		{
			return;
		}
		if (item.stateOffset > 0f)
		{
			item.stateOffset -= Time.deltaTime;
		}
		else
		{
			if (item.isFirstTimeVisible)
			{
				item.gameObject.SetActive(true);
				item.isFirstTimeVisible = false;
			}
			if (item.stateDirty)
			{
				// Settle duration in seconds is the largest of 0.35, the start distance / 200 and
				// the angle from snapPointAir's forward / 180. Example: 100 units away and turned
				// 90 degrees gives max(0.35, 0.5, 0.5) = 0.5 s.
				float num = Mathf.Max(new float[]
				{
					0.35f,
					item.stateStartPos.magnitude / 200f,
					Vector3.Angle(item.bodyTransform.forward, this.snapPointAir.forward) / 180f
				});
				// Clamping lets statePosition land exactly on 1, which the equality check below
				// depends on.
				item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / num);
				float t = MathHelper.EaseInOutQ(item.statePosition, 0f, 1f, 1f);
				item.bodyTransform.localPosition = Vector3.Lerp(item.stateStartPos, Vector3.zero, t);
				item.bodyTransform.localRotation = Quaternion.Slerp(item.stateStartRotation, Quaternion.identity, t);
				// Once settled, the dirty flag clears and statePosition returns to 0, so the
				// state's own animation starts fresh from the origin on the next call.
				if (item.statePosition == 1f)
				{
					item.statePosition = 0f;
					item.stateDirty = false;
					item.stateStartPos = (item.bodyTransform.localPosition = Vector3.zero);
					item.bodyTransform.localRotation = (item.stateStartRotation = Quaternion.identity);
				}
			}
			else
			{
				switch (item.state)
				{
				case VisualizedStoreItem.VisualizeState.idle:
					this.ApplyIdleStyle(item);
					break;
				case VisualizedStoreItem.VisualizeState.transitionIn:
					if (this.ApplyTransitionIn(item))
					{
						// No forced update here, so the idle state's start rotation is the pose in
						// which the entry animation ended.
						this.ChangeState(item, VisualizedStoreItem.VisualizeState.idle, false, false);
					}
					break;
				case VisualizedStoreItem.VisualizeState.transitionOut:
					if (this.ApplyTransitionOut(item))
					{
						this.RemoveItem(item);
					}
					break;
				case VisualizedStoreItem.VisualizeState.buyItem:
					if (this.ApplyBuyItem(item))
					{
						this.RemoveItem(item);
					}
					break;
				case VisualizedStoreItem.VisualizeState.sellItem:
					if (this.ApplySellItem(item))
					{
						this.RemoveItem(item);
					}
					break;
				}
			}
		}
		// The shadow follows the body's X and Z at the fixed height shadowHeight. It takes the
		// body's scale times its initial scale and only the body's flattened heading, with its
		// initial Euler offset added on top.
		if (item.shadowTransform != null && item.bodyTransform != null)
		{
			item.shadowTransform.position = new Vector3(item.bodyTransform.position.x + item.shadowInitalPos.x, this.shadowHeight, item.bodyTransform.position.z + item.shadowInitalPos.z);
			item.shadowTransform.localScale = Vector3.Scale(item.bodyTransform.localScale, item.shadowInitalScale);
			item.shadowTransform.forward = new Vector3(item.bodyTransform.forward.x, 0f, item.bodyTransform.forward.z);
			item.shadowTransform.localEulerAngles += item.shadowInitalEuler;
		}
	}
	
	/// <summary>
	/// Returns true once the entry animation is finished; without a render camera, the entry is
	/// treated as done immediately.
	/// </summary>
	private bool ApplyTransitionIn(VisualizedStoreItem item)
	{
		if (this.renderCamera == null)
		{
			return true;
		}
		switch (item.transitionInStyle)
		{
		case VisualizedStoreItem.TransitionInStyle.none:
			return true;
		case VisualizedStoreItem.TransitionInStyle.flyIn:
		{
			// flyIn lasts 2.5 s. a points from the air snap point to the camera. The path lerps
			// from an offset of 2a toward a behind the snap point, and the rotation applied to
			// that offset loses its X tilt by statePosition 0.5.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 2.5f);
			Vector3 a = this.renderCamera.transform.position - this.snapPointAir.position;
			float d = 1f - MathHelper.EaseInExpo(item.statePosition, 0f, 1f, 1f);
			float t = MathHelper.EaseInExpo(item.statePosition, 0f, 1f, 1f);
			item.bodyTransform.localPosition = a + Quaternion.Euler((1f - Mathf.Clamp01(item.statePosition * 2f)) * 15f, d * 25f, 0f) * -Vector3.Lerp(a * 2f, a, t);
			item.bodyTransform.localRotation = Quaternion.Euler(d * 10f, d * 65f, d * 65f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		}
		case VisualizedStoreItem.TransitionInStyle.scaleIn:
			// scaleIn grows the body from zero to its start scale over one second, holding it at
			// its start position.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime);
			item.bodyTransform.localPosition = item.stateStartPos;
			item.bodyTransform.localScale = item.stateStartScale * item.statePosition;
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		case VisualizedStoreItem.TransitionInStyle.dropIn:
		{
			// dropIn lasts 1.5 s, falling from 200 units above the start position along
			// MathHelper.LerpBounce. Scale reaches full size when statePosition hits 1/3, i.e.
			// after 0.5 s.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 1.5f);
			float t2 = MathHelper.LerpBounce(item.statePosition, 4, false, true);
			item.bodyTransform.localPosition = item.stateStartPos + Vector3.Lerp(new Vector3(0f, 200f, 0f), Vector3.zero, t2);
			item.bodyTransform.localScale = item.stateStartScale * Mathf.Clamp01(item.statePosition * 3f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		}
		}
		return false;
	}
	
	/// <summary>
	/// For none and hover, t ramps from 0 to 1 over the first second of idle, so drag rotation and
	/// bobbing fade in instead of jumping. slowSpin writes its 15 degrees per second into the
	/// shared dragRotationY, so dragging continues from the spun angle.
	/// </summary>
	private void ApplyIdleStyle(VisualizedStoreItem item)
	{
		float t = 0f;
		switch (item.idleStyle)
		{
		case VisualizedStoreItem.IdleStyle.none:
			item.statePosition += Time.deltaTime;
			t = Mathf.Clamp01(item.statePosition);
			item.bodyTransform.localRotation = item.stateStartRotation * Quaternion.Euler(0f, this.dragRotationY * t, 0f);
			break;
		case VisualizedStoreItem.IdleStyle.hover:
			item.statePosition += Time.deltaTime;
			t = Mathf.Clamp01(item.statePosition);
			item.bodyTransform.localPosition = new Vector3(0f, Mathf.Sin(item.statePosition) * 5f * t, 0f);
			item.bodyTransform.localRotation = item.stateStartRotation * Quaternion.Euler(Mathf.Sin(item.statePosition + 4.5f) * 4f * t, this.dragRotationY * t, 0f);
			break;
		case VisualizedStoreItem.IdleStyle.slowSpin:
			item.statePosition += Time.deltaTime;
			this.dragRotationY += Time.deltaTime * 15f * Mathf.Clamp01(item.statePosition);
			item.bodyTransform.localRotation = item.stateStartRotation * Quaternion.Euler(0f, this.dragRotationY, 0f);
			break;
		case VisualizedStoreItem.IdleStyle.pan:
			// statePosition advances 0.09 per second and PingPong has a period of 2, so one full
			// sweep between 0 and 25 degrees and back takes about 22 seconds.
			item.statePosition += Time.deltaTime * 0.09f;
			this.panRotation = Mathf.SmoothStep(0f, 25f, Mathf.PingPong(item.statePosition, 1f));
			item.bodyTransform.localRotation = item.stateStartRotation * Quaternion.Euler(0f, this.dragRotationY + this.panRotation, 0f);
			break;
		}
	}
	
	private bool ApplyTransitionOut(VisualizedStoreItem item)
	{
		switch (item.transitionOutStyle)
		{
		case VisualizedStoreItem.TransitionOutStyle.none:
			return true;
		// flyOut lasts one second, moving to (-350, -50, 150) while yawing to -90 and rolling to
		// 45 degrees.
		case VisualizedStoreItem.TransitionOutStyle.flyOut:
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime);
			item.bodyTransform.localPosition = Vector3.Lerp(item.stateStartPos, new Vector3(-350f, -50f, 150f), MathHelper.EaseInQ(item.statePosition, 0f, 1f, 1f));
			item.bodyTransform.localRotation = Quaternion.Euler(0f, item.statePosition * -90f, item.statePosition * 45f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		case VisualizedStoreItem.TransitionOutStyle.scaleOut:
			// scaleOut shrinks the body to zero over 0.65 s.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 0.65f);
			item.bodyTransform.localPosition = item.stateStartPos;
			item.bodyTransform.localScale = item.stateStartScale * (1f - item.statePosition);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		}
		return false;
	}
	
	private bool ApplyBuyItem(VisualizedStoreItem item)
	{
		// statePosition is 0 only on the first frame after ChangeState, so the burst is triggered
		// once per buy; at most 150 vertices are used, emitted 25 per frame.
		if (item.statePosition == 0f)
		{
			this.SpawnParticles(item, this.buyItemParticles, 150, 25);
		}
		switch (item.buyStyle)
		{
		case VisualizedStoreItem.BuyStyle.none:
			return true;
		case VisualizedStoreItem.BuyStyle.liftOff:
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 1.5f);
			item.bodyTransform.localPosition = Vector3.Lerp(item.stateStartPos, new Vector3(0f, 100f, 500f), MathHelper.EaseOutExpo(item.statePosition, 0f, 1f, 1f));
			item.bodyTransform.localRotation = Quaternion.Euler(MathHelper.EaseInQ(item.statePosition, 0f, 1f, 1f) * -25f, 0f, 0f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		case VisualizedStoreItem.BuyStyle.spinn:
		{
			// spinn lasts two seconds, rising 300 units with eased yaw up to 1750 degrees. The
			// scale factor clamp01((1 - p) * 2) stays 1 until p = 0.5, then shrinks to zero.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 2f);
			float d = MathHelper.EaseInQ(item.statePosition, 0f, 1f, 1f);
			item.bodyTransform.localPosition = item.stateStartPos + new Vector3(0f, 300f, 0f) * d;
			item.bodyTransform.localRotation = Quaternion.Euler(0f, d * 1750f, 0f);
			item.bodyTransform.localScale = item.stateStartScale * Mathf.Clamp01((1f - item.statePosition) * 2f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		}
		}
		return false;
	}
	
	private bool ApplySellItem(VisualizedStoreItem item)
	{
		// Sell burst: at most 75 vertices, up to 75 per frame, triggered on the first frame of the
		// state.
		if (item.statePosition == 0f)
		{
			this.SpawnParticles(item, this.sellItemParticles, 75, 75);
		}
		switch (item.sellStyle)
		{
		case VisualizedStoreItem.SellStyle.none:
			return true;
		case VisualizedStoreItem.SellStyle.flyBack:
			// flyBack lasts two seconds toward (350, 150, -1500), turning up to 180 degrees, and
			// shrinks over the second half.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 2f);
			item.bodyTransform.localPosition = Vector3.Lerp(item.stateStartPos, new Vector3(350f, 150f, -1500f), MathHelper.EaseInQ(item.statePosition, 0f, 1f, 1f));
			item.bodyTransform.localRotation = Quaternion.Euler(0f, MathHelper.EaseOutQ(item.statePosition, 0f, 1f, 1f) * 180f, item.statePosition * -65f);
			item.bodyTransform.localScale = item.stateStartScale * Mathf.Clamp01((1f - item.statePosition) * 2f);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		case VisualizedStoreItem.SellStyle.collapse:
			// collapse lasts 0.75 s, spinning up to 1750 degrees while scaling linearly to zero.
			item.statePosition = Mathf.Clamp01(item.statePosition + Time.deltaTime / 0.75f);
			item.bodyTransform.localRotation = Quaternion.Euler(0f, MathHelper.EaseInQ(item.statePosition, 0f, 1f, 1f) * 1750f, 0f);
			item.bodyTransform.localScale = item.stateStartScale * (1f - item.statePosition);
			if (item.statePosition == 1f)
			{
				return true;
			}
			break;
		}
		return false;
	}
	
	private void InitDecors()
	{
		// Without a "Decors" child, the dictionary stays empty and no decor ever moves.
		Transform transform = base.transform.Find("Decors");
		if (transform != null)
		{
			this.decors.Add(VisualizedStoreItem.DecorType.airplaneDefault, transform.Find("Decor_AirplaneDefault"));
			this.decors.Add(VisualizedStoreItem.DecorType.airplaneUnlocked, transform.Find("Decor_AirplaneUnlocked"));
			this.decors.Add(VisualizedStoreItem.DecorType.buildingDefault, transform.Find("Decor_BuildingDefault"));
			this.decors.Add(VisualizedStoreItem.DecorType.buildingUnlocked, transform.Find("Decor_BuildingUnlocked"));
			this.decors.Add(VisualizedStoreItem.DecorType.airportsForSale, transform.Find("Decor_AirportsForSale"));
			this.decors.Add(VisualizedStoreItem.DecorType.airportsSold, transform.Find("Decor_AirportsSold"));
			this.decors.Add(VisualizedStoreItem.DecorType.miscDefault, transform.Find("Decor_MiscDefault"));
		}
		foreach (KeyValuePair<VisualizedStoreItem.DecorType, Transform> keyValuePair in this.decors)
		{
			keyValuePair.Value.localPosition = this.decorOutPosition;
		}
	}
	
	/// <summary>
	/// Each frame moves deltaTime * 5 of the remaining distance, e.g. 10% at deltaTime 0.02, and
	/// snaps once within about 0.71 units (squared 0.5). A decor is active while moving or while
	/// resting at the in position, and is deactivated once it rests out.
	/// </summary>
	private void ApplyDecorTransition(Transform transform, bool transitionIn)
	{
		Vector3 vector = (!transitionIn) ? this.decorOutPosition : this.decorInPosition;
		Vector3 localPosition = transform.localPosition;
		if (localPosition == vector)
		{
			transform.gameObject.SetActive(transitionIn);
		}
		else
		{
			transform.gameObject.SetActive(true);
			Vector3 vector2 = Vector3.Lerp(localPosition, vector, Time.deltaTime * 5f);
			if ((vector2 - vector).sqrMagnitude < 0.5f)
			{
				transform.localPosition = vector;
			}
			else
			{
				transform.localPosition = vector2;
			}
		}
	}
	
	private void SpawnParticles(VisualizedStoreItem item, ParticleSystem emitter, int maxParticles, int particlesPerFrame)
	{
		if (emitter == null || item == null)
		{
			return;
		}
		Vector3[] allVerticesWorldSpace = GameObjectHelper.GetAllVerticesWorldSpace(item.gameObject, null, false);
		// Above the cap, shuffling and truncating keeps a random subset of vertices instead of the
		// first ones. Positions are captured in world space at this moment.
		if (allVerticesWorldSpace.Length > maxParticles)
		{
			allVerticesWorldSpace.Shuffle<Vector3>();
			Array.Resize<Vector3>(ref allVerticesWorldSpace, maxParticles);
		}
		// Emission waits 0.5 s if the item is flagged dirty, and starts without delay otherwise.
		base.StartCoroutine(this.SpawnParticlesOverTime(emitter, allVerticesWorldSpace, (!item.stateDirty) ? 0f : 0.5f, particlesPerFrame));
	}
	
	/// <summary>
	/// Clears the emitter, waits for the end of the frame, then plays it and appends one particle
	/// at a time. Each pass reads back the live particles, grows the array by one and writes it all
	/// back, so existing particles keep their state.
	/// </summary>
	private IEnumerator SpawnParticlesOverTime(ParticleSystem emitter, Vector3[] positions, float delay, int particlesPerFrame)
	{
		yield return new WaitForSeconds(delay);
		Vector3 emitterPos = emitter.transform.position;
		emitter.Clear();
		yield return new WaitForEndOfFrame();
		emitter.Play();
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[0];
		// Sorted by Compare and then walked from the end, so particles appear in order of
		// decreasing x + y + z.
		Array.Sort<Vector3>(positions, new Comparison<Vector3>(this.Compare));
		for (int i = positions.Length; --i > -1; )
		{
			emitter.GetParticles(particles);
			Array.Resize<ParticleSystem.Particle>(ref particles, particles.Length + 1);
			ParticleSystem.Particle particle = default(ParticleSystem.Particle);
			Vector3 vector = new Vector3(UnityEngine.Random.Range(-0.35f, 0.35f), 1f, UnityEngine.Random.Range(-0.35f, 0.35f)).normalized;
			// Offset from the emitter's world position, which is captured before the clear.
			particle.position = positions[i] - emitterPos;
			// The direction is mostly upward with up to 0.35 horizontal spread. The integer
			// Random.Range excludes its upper bound, so speeds run from 75 to 149.
			particle.velocity = vector * (float)UnityEngine.Random.Range(75, 150);
			particle.startSize = emitter.startSize;
			particle.startColor = emitter.startColor;
			particle.startLifetime = (particle.lifetime = emitter.startLifetime);
			particle.rotation = (float)UnityEngine.Random.Range(-180, 180);
			particles[particles.Length - 1] = particle;
			emitter.SetParticles(particles, particles.Length);
			// Pauses after each index divisible by particlesPerFrame. Example: 150 positions at 25
			// per frame emit 25, pause, and so on, with a final pause at index 0.
			if ((float)i % (float)particlesPerFrame == 0f)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Orders points by the sum of their coordinate differences truncated toward zero, so points
	/// whose sums differ by less than 1 compare as equal.
	/// </summary>
	public int Compare(Vector3 a, Vector3 b)
	{
		return (int)(a.x - b.x + (a.y - b.y) + (a.z - b.z));
	}
	
	/// <summary>
	/// Returns the triangle centroids that lie farther than minimumDistance from every original
	/// vertex, followed by all original vertices. Distances are compared squared, e.g.
	/// minimumDistance 2 compares against 4. The array is sized for the worst case and trimmed to
	/// the count actually written.
	/// </summary>
	private Vector3[] SubDivideVertices(Mesh mesh, float minimumDistance)
	{
		float num = minimumDistance * minimumDistance;
		Vector3[] vertices = mesh.vertices;
		int num2 = mesh.triangles.Length;
		Vector3[] array = new Vector3[mesh.triangles.Length / 3 + vertices.Length];
		int num3 = 0;
		int i = 0;
		while (i < num2)
		{
			Vector3 vector = mesh.vertices[mesh.triangles[i++]];
			Vector3 vector2 = mesh.vertices[mesh.triangles[i++]];
			Vector3 vector3 = mesh.vertices[mesh.triangles[i++]];
			Vector3 vector4 = vector + vector2 + vector3;
			vector4 /= 3f;
			int num4 = vertices.Length;
			bool flag = false;
			while (--num4 > -1)
			{
				if ((vertices[num4] - vector4).sqrMagnitude < num)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				array[num3++] = vector4;
			}
		}
		num2 = mesh.vertices.Length;
		for (int j = 0; j < num2; j++)
		{
			array[num3++] = mesh.vertices[j];
		}
		if (num3 != array.Length)
		{
			Array.Resize<Vector3>(ref array, num3);
		}
		return array;
	}
}
