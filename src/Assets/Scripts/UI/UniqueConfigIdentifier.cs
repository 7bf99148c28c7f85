/*
 * Empty PropertyAttribute that serves only as a marker on serialized fields.
 */
using UnityEngine;

namespace aldetor
{
    public class UniqueConfigIdentifierAttribute : PropertyAttribute
    {
    }
}
