using UnityEngine;

namespace RALTAVEL.AirlineExecutive
{
}
