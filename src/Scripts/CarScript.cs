using UnityEngine;

//  on the car prefab: the car's two couplers
//  the north coupler is ahead of the centre, and holds the hinge
public class CarScript : MonoBehaviour
{
    public DistanceJoint2D hinge;
    bool coupled;
    [HideInInspector] public bool OnNorthCoupler;

    public AudioSource coupleSoundSource;
    public AudioClip coupleSound;
    public AudioClip uncoupleSound;

    //  when clicked in the world
    public bool MouseButtonDown(Vector3 worldPosition, int index, out Vector3 anchor)
    {
        Quaternion rotation = Quaternion.AngleAxis(transform.eulerAngles.z, Vector3.forward);
        Vector3 offset = rotation * new Vector3(Global.Cars[index].offset, 0.0f, 0.0f);

        anchor = transform.position + offset;
        anchor.z = 0.0f;
        if (Vector3.Distance(worldPosition, anchor) <= 0.15f)
        {
            OnNorthCoupler = true;
            return true;
        }

        anchor = transform.position - offset;
        anchor.z = 0.0f;
        if (Vector3.Distance(worldPosition, anchor) <= 0.15f)
        {
            OnNorthCoupler = false;
            return true;
        }

        return false;
    }

    //  couples the north coupler to the other car, or lets it go
    public void Couple(Rigidbody2D body, float offset)
    {
        if (coupled)
        {
            hinge.connectedBody = null;
            hinge.enabled = false;
            coupled = false;

            coupleSoundSource.PlayOneShot(uncoupleSound, 1.0f);
        }
        else
        {
            hinge.connectedBody = body;
            hinge.enabled = true;
            coupled = true;

            coupleSoundSource.PlayOneShot(coupleSound, 1.0f);
        }
    }
}
