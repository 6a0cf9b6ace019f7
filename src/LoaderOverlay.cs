/*
 * Uses BaseMenu's show and hide behaviour with nothing added.
 */
using UnityEngine;

public class LoaderOverlay : BaseMenu 
{
    
}
