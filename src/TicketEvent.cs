/*
 * Maps event names to long values, such as 2500 for the challenge event and 1 for the others.
 * Events returns the shared static table and recreates it empty if it is ever null. The
 * initializer calls Add, so two equal keys would throw when the class is first used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TicketEvent
{
    private static Dictionary<string, long> eventList = new Dictionary<string, long>
    {
        {"GameDaringDescent-TicketEvent", 1},
        {ExclusiveConstants.MINIGAME_SCORE_EVENT, 1},
        {ExclusiveConstants.MINIGAME_CHALLENGE, 2500},
        {ExclusiveConstants.MINIGAME_CHARACTER_BONUS, 1}
    };

    public static Dictionary<string, long> Events
    {
        get
        {
            if (eventList == null)
            {
                eventList = new Dictionary<string, long>();
            }

            return eventList;
        }
        set { eventList = value; }
    }
}
