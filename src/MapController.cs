/*
 * Component that marks a map object with the zone it represents.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    public ZoneName ZoneName;
}
