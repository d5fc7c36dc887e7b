/*
 * Holds a list of Session objects; constructors store the Clone() of a supplied list, or an empty
 * list for null, and AddSession appends without duplicate or null checks.
 */
using System.Collections.Generic;

public class SessionManager
{
    public List<Session> Sessions;

    public SessionManager()
    {
        Sessions = new List<Session>();
    }

    public SessionManager(List<Session> sessions)
    {
        Sessions = sessions!=null ? sessions.Clone() : new List<Session>();
    }

    public SessionManager(SessionManager other)
    {
        Sessions = other.Sessions != null ? other.Sessions.Clone() : new List<Session>();
    }

    public void AddSession(Session session)
    {
        this.Sessions.Add(session);
    }

    public SessionManager Clone()
    {
        return new SessionManager(this);
    }
}
