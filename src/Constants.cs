using UnityEngine;
using Gigantic.Types;

public class Constants
{
}
