/*
 * Draws a laser from this object's origin along its forward axis, ending in a small sphere where
 * it meets a collider. Start builds both shapes once as children using the given material. Each
 * Update then raycasts, stretches the beam to the hit or to maxDistance, and shows the sphere only
 * on a hit.
 */
using UnityEngine;
using UnityEngine.VR;

namespace VRStandardAssets.Utils
{
    public class VRControllerLaser : MonoBehaviour
    {
        [Tooltip("Laser Material")]
        public Material laserMaterial = null;
        [Tooltip("Laser Thickness")]
        public float laserThickness = 0.002f;
        [Tooltip("Laser HitScale")]
        public float laserHitScale = 0.02f;
        [Tooltip("Max Laser Distance")]
        public float maxDistance = 100.0f;

        GameObject hitPoint;
        GameObject pointer;
        GameObject controllerRigidBodyObject;
        float distanceLimit;


        /// <summary>
        /// Throwing here stops the component before Start builds primitives whose renderers need
        /// the material.
        /// </summary>
        private void Awake()
        {
            if (laserMaterial == null)
            {
                throw new MissingComponentException("Laser Material not attached!");
            }

        }

        // Use this for initialization
        void Start()
        {
            InitLaser();
        }

        // Update is called once per frame
        void Update()
        {
            LaserInteraction();
        }

        void InitLaser()
        {

            pointer = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            pointer.transform.SetParent(transform, false);
            pointer.transform.localScale = new Vector3(laserThickness, laserThickness, 100.0f);
            pointer.transform.localPosition = new Vector3(0.0f, 0.0f, 50.0f);

            hitPoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            hitPoint.transform.SetParent(transform, false);
            hitPoint.transform.localScale = new Vector3(laserHitScale, laserHitScale, laserHitScale);
            hitPoint.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
            hitPoint.SetActive(false);

            //Destroy Colliders for HitPoint and Pointer
            DestroyImmediate(hitPoint.GetComponent<SphereCollider>());
            // DestroyImmediate removes the colliders at once rather than at frame end, so the
            // first raycast cannot strike the beam or sphere lying on its own path from this
            // origin.
            DestroyImmediate(pointer.GetComponent<CapsuleCollider>());

            //Set Materials
            pointer.GetComponent<MeshRenderer>().material = laserMaterial;
            hitPoint.GetComponent<MeshRenderer>().material = laserMaterial;

        }

        void LaserInteraction()
        {
            Ray raycast = new Ray(transform.position, transform.forward);
            RaycastHit hit;

            // Any collider within maxDistance counts; beyond it, or on a miss, the beam is
            // maxDistance long.
            bool bHit = Physics.Raycast(raycast, out hit, maxDistance, Physics.DefaultRaycastLayers);

            float distance = maxDistance;

            // distanceLimit is set to -1 at the end of every call, so a positive value affects
            // only the frame in which it is present.
            if (distanceLimit > 0)
            {
                distance = Mathf.Min(distance, distanceLimit);
                bHit = true;
            }
            if (bHit)
            {
                distance = hit.distance;
            }

            // The beam is scaled to the distance and centred halfway along it. For example, a hit
            // at 4 units gives a z scale of 4 and a centre at z 2, spanning from the origin to the
            // hit.
            pointer.transform.localScale = new Vector3(laserThickness, laserThickness, distance);
            pointer.transform.localPosition = new Vector3(0f, 0f, distance * 0.5f);

            if (bHit)
            {
                hitPoint.SetActive(true);
                hitPoint.transform.localPosition = new Vector3(0f, 0f, distance);

            }
            else
            {
                hitPoint.SetActive(false);
            }
            //Reset the Laser Length
            distanceLimit = -1.0f;

        }
    }
}
