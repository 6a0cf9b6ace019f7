/*
 * Holds the particle component that TicketRewardImages attaches to this ticket.
 */
using UnityEngine;

public class TicketImage : MonoBehaviour
{
    internal MoveParticlesComp particles;
}
