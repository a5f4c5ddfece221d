/*
 * Holds the ticket balance in a static field, loaded by Init from ProgressTracker and saved back
 * by the currentTickets setter on each change; before Init runs, the balance reads as zero.
 */
using UnityEngine;
using TMPro;

public class TicketKeeper
{
    static int tickets = 0;
    public static void Init()
    {
        tickets = (ProgressTracker.GetInt("Tickets"));
    }
    static int currentTickets
    {
        get
        {
            return tickets;
        }
        set
        {
            tickets = value;
            ProgressTracker.SaveInt("Tickets", currentTickets);
        }
    }

    public static int GetTickets()
    {
        return currentTickets;
    }

    public static void AddTickets(int value)
    {
        currentTickets += value;
    }

    public static bool UseTickets(int value)
    {
        // An equal balance is enough: 5 tickets pay for 5, leaving 0.
        if (currentTickets >= value)
        {
            currentTickets -= value;
            return true;
        }

        return false;
    }

    public static void ResetTickets()
    {
        currentTickets = 0;
    }
    
}
