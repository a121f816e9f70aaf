/*
 * Pans a camera sideways with a one-finger touch drag and lets it coast after release. Update
 * turns each touch move into a world delta, scaled by moveUnitsPerScreen over screen size. Move
 * applies its x part to the camera, clamped between the x of movementMin and movementMax.
 * LateUpdate tracks the camera's x speed while dragging. After release it keeps moving at that
 * speed, which decays by decelerationRate per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TouchCameraControl :  CustomMono
{

    public BaseRaycaster[] blockingRaycasters;
   
	public bool IsMoving
	{
		get
		{
			// Speeds below 0.1 in either direction count as stopped.
			return Mathf.Abs(_velocity) >= 0.1f ? true : false;
		}
	}
	public Camera _camera;
    public Transform movementMin;
	public Transform movementMax;

	public bool moveOnStart;
	public Transform moveOnStartTarget;

	/// <summary>
	/// World units moved for a drag across the whole screen, per axis.
	/// </summary>
	public Vector2 moveUnitsPerScreen = new Vector2(640F, 1136F);

	[Debug]
    public Vector2 _moveUnitsMultiplier = Vector2.zero;
    
     bool mouseDown;
     Vector3 _lastInputPos;
     Vector2 _inputDelta;
     [Debug]
    public bool _dragging;

    public bool useInertia = true;


    public float maxVelocity = 1000f;
    public float decelerationRate = 0.1f;

    [Debug]
    public float _velocity;

    protected virtual void Start()
    {
        
        if (_camera == null)
        {
            _camera = GetComponent<Camera>();
        }
        if (_camera == null)
        {
            Debug.LogWarning("[TouchCameraControl] Camera needed!!");
            this.enabled = false;
        }
        else
		{
			if(moveOnStart && moveOnStartTarget != null)
			{
				_camera.transform.position = new Vector3(moveOnStartTarget.position.x, moveOnStartTarget.position.y, _camera.transform.position.z);
			}

            // Example: 640 units over a 1280-pixel-wide screen gives 0.5 units per pixel in x.
            _moveUnitsMultiplier = new Vector2(moveUnitsPerScreen.x / Screen.width, moveUnitsPerScreen.y / Screen.height);
            
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (!_active)
        {
            return;
        }


        _inputDelta = Vector2.zero;

        // Only a single touch moves the camera; with none or two, _dragging keeps its value, since
        // only an Ended or Canceled phase clears it.
        if (Input.touches.Length > 0)
        {
            if (Input.touches.Length == 1)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    // A new touch stops any coasting.
                    _velocity = 0;
                    _lastInputPos = touch.position;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    _dragging = true;
                    // Delta is last minus current, so the camera moves against the finger and the
                    // scene appears to follow it.
                    _inputDelta = new Vector2(_lastInputPos.x - touch.position.x, _lastInputPos.y - touch.position.y);
                    _lastInputPos = touch.position;
                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    _dragging = false;
                }

            }
            else if (Input.touches.Length == 2)
            {

            }

        }

        if(_dragging && _inputDelta != Vector2.zero){

            _inputDelta = new Vector2(_inputDelta.x * _moveUnitsMultiplier.x, _inputDelta.y * _moveUnitsMultiplier.y);

            Move(_inputDelta, false);

        }


    }

    protected virtual void UpdatePrevData()
    {
        _lastCameraPos = _camera.transform.position;
    }


    protected virtual void Move(Vector2 delta, bool invert)
    {

        
		// Only x changes; y and z keep the camera's current values.
		Vector3 position = new Vector3(_camera.transform.position.x, _camera.transform.position.y, _camera.transform.position.z);

        if(invert)
        {
            position.x += -1F * delta.x;
        }else{
            position.x += delta.x;
        }

		// Either bound may be left unset, which leaves that side open.
		if(movementMin){

            if(position.x < movementMin.position.x)
            {
               
                position.x = movementMin.position.x;
            }

		}
       
		if(movementMax){

			
			if(position.x > movementMax.position.x)
			{
				
				position.x = movementMax.position.x;
			}
		}
		
		_camera.transform.position = position;
    }
[Debug]
    public Vector3 _lastCameraPos;//to velocity

    void LateUpdate()
    {

        // Unscaled time keeps the inertia running even when Time.timeScale is 0.
        float deltaTime = Time.unscaledDeltaTime;

        if (!_dragging && _velocity != 0f && useInertia)
        {
            // Pow makes the decay frame-rate independent: with rate 0.1, speed falls to a tenth
            // each second, e.g. from 500 to 50.
            _velocity *= Mathf.Pow(decelerationRate, deltaTime);

            // Below 1 unit per second, coasting stops outright.
            if (Mathf.Abs(_velocity) < 1f)
            {
                _velocity = 0f;
            }

            if (_velocity != 0f)
            {
                Move(new Vector2(_velocity * deltaTime, 0), false);
            }

        }

        if (_dragging && useInertia)
            {
                // Speed is the x change since the last LateUpdate over the frame time, e.g. 8
                // units in 0.016 s gives 500.
                float velocity = (_camera.transform.position.x - _lastCameraPos.x) / deltaTime;
                _velocity = velocity;
                // Clamped to plus or minus maxVelocity, so one jerky frame cannot fling the camera
                // far.
                if (_velocity < 0 && _velocity < -1f * maxVelocity)
                {
                    _velocity = -1f * maxVelocity;
                }
                else if (_velocity > 0 && velocity > maxVelocity)
                {
                    _velocity = maxVelocity;
                }
            }

            // Runs every frame, dragging or not, so the next speed reading starts from this
            // frame's position.
            UpdatePrevData();
    }

    public virtual void Stop()
    {
       _velocity = 0f;
    }




    /// <summary>
    /// True when any blocking raycaster hits something at the screen point; hits are gathered into
    /// one reused list.
    /// </summary>
    bool IsOverGUI(Vector2 screenPosition)
    {

        EventSystem eventSystem = UnityEngine.EventSystems.EventSystem.current;
        
        if (eventSystem != null && blockingRaycasters != null)
        {
            PointerEventData e = new PointerEventData(eventSystem);
            e.position = new Vector2(screenPosition.x, screenPosition.y);
            _raycastresults.Clear();
            for (int i = 0; i < blockingRaycasters.Length; i++  )
            {
                blockingRaycasters[i].Raycast(e, _raycastresults);
            }

            return _raycastresults.Count > 0 ? true : false;
        }else{
            return false;
        }
        
    }

    List<RaycastResult> _raycastresults = new List<RaycastResult>();

	
	Vector2 V2Screen2World(Vector2 v2, float multiplierX = 1f, float multiplierY = 1f)
	{
		// Converts to screen fractions, then scales: half the screen width with multiplierX 640
		// gives 320.
		return new Vector2(v2.x / Screen.width * multiplierX, v2.y / Screen.height * multiplierY);
	}
}
