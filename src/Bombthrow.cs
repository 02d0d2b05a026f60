using UnityEngine;

public class Bombthrow : MonoBehaviour
{    
    public GameObject gernade;
    public GameObject clone;
    private Rigidbody rb; //own rigid body
    public float speed = 1f; //grenade's flight speed
    private void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        // Throw is called by name, so renaming it breaks this silently. Each enable schedules one
        // more throw.
        Invoke("Throw", 2.04f);//wait for 2.04f then invoke Throw function
    }
    private  void Throw()
    {
        this.gameObject.transform.GetChild(0).gameObject.SetActive(false); //disable the grenade in hand
        clone = Instantiate(gernade, this.gameObject.transform.GetChild(0).gameObject.transform.position, this.gameObject.transform.GetChild(0).gameObject.transform.rotation);//clone of grenade 
        clone.SetActive(true); //enable the cloned grenade
        Rigidbody cloneRb = clone.transform.GetComponent<Rigidbody>();//rigidbody of the cloned grenade
        // Uses this object's forward, not the child's. A speed of 5 gives 5 units per second.
        cloneRb.velocity = transform.TransformDirection(Vector3.forward * speed); //cloned grenade's flight towards forward
        
    }

    private void OnDisable()
    {
        // Shows the hand grenade that Throw hid.
        this.gameObject.transform.GetChild(0).gameObject.SetActive(true);
    }
}
