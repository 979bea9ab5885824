/*
 * Turns mouse movement on the owning client into a body yaw and a camera pitch, and replays both
 * on every client. Start parents a camera transform to this object: the scene's main camera for
 * the owner, or a placeholder object elsewhere so that the pitch RPC has a target. Each frame,
 * Update sends the pitch and the yaw to the server as commands, and the server relays them as
 * RPCs.
 */
using UnityEngine;
using Mirror;

public class mouseLook : NetworkBehaviour
{
    public float mouseSensitivity = 100f;

    public Transform camera;

    private float xRotation;



    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;

        if (hasAuthority)
        {
            camera = Camera.main.gameObject.transform;
        }
        else
        {
            camera = new GameObject("psuedo-cam").transform;
        }
        camera.parent = transform;
        camera.position = transform.position;
        camera.rotation = transform.rotation;
    }

    // Update is called once per frame
    [Client]
    void Update()
    {
        if (!(hasAuthority)) return;

        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;
        xRotation -= mouseY;
        // Pitch builds up frame by frame and is held between straight up and straight down. For
        // example, 85 minus a mouseY of -10 gives 95, which is clamped to 90.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        Quaternion tilt = Quaternion.Euler(xRotation, 0f, 0f);
        // The tilt is sent as an absolute rotation, but the yaw is sent only as this frame's
        // change.
        CmdTilt(tilt);

        Vector3 rot = Vector3.up * mouseX;
        CmdRotate(rot);
    }

    [Command]
    void CmdRotate(Vector3 rot)
    {
        RpcRot(rot);
    }

    [Command]
    void CmdTilt(Quaternion tilt)
    {
        RpcTilt(tilt);
    }

    [ClientRpc]
    void RpcRot(Vector3 rot)
    {
        // Each client adds this change to its own current rotation.
        transform.Rotate(rot);
    }

    [ClientRpc]
    void RpcTilt(Quaternion tilt)
    {
        if (camera)
        {
            camera.localRotation = tilt;
        }
    }
}
