/*
 * Keyboard driver for a locally controlled networked character. Each frame it shifts the sibling
 * GameNetCharactor's x, z and heading fields, then keeps the main camera above and behind the
 * object. GameNetCharactor adds this component when it has a player, and its own tick sends these
 * fields to the server.
 */
using UnityEngine;

public class CharactorController : MonoBehaviour
{
    public float
        speed = 5;

    GameNetCharactor
        charactor;

    Camera
        mainCamera;

    // Use this for initialization
    void Start()
    {
        charactor = GetComponent<GameNetCharactor>();

        mainCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey("a"))
        {
            charactor.x += this.speed * Time.deltaTime;
        }
        if (Input.GetKey("d"))
        {
            charactor.x -= this.speed * Time.deltaTime;
        }

        if (Input.GetKey("w"))
        {
            charactor.z += this.speed * Time.deltaTime;
        }
        if (Input.GetKey("s"))
        {
            charactor.z -= this.speed * Time.deltaTime;
        }
        if (Input.GetKey("q"))
        {
            // Heading turns at 180 degrees per second, so holding q for half a second adds 90 to
            // d.
            charactor.d += 180f * Time.deltaTime;
        }
        if (Input.GetKey("e"))
        {
            charactor.d -= 180f * Time.deltaTime;
        }


        // The camera sits 10 units up and 10 units along z from the object and is re-aimed at it
        // every frame.
        this.mainCamera.transform.localPosition = this.transform.localPosition + new Vector3(0, 10, 10);
        this.mainCamera.transform.LookAt(this.transform.localPosition);

    }
}
