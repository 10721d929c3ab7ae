/*
 * Holds one status preference as four mutable values (a rule, a type string, a Guid and a name);
 * the constructor sets all four and each virtual property reads or writes its field with no
 * checks.
 */
namespace Spark.Protocol.Interop.Common;

using global::System;
using global::System.Runtime.InteropServices;

public class StatusesPreference
{
    /// <summary>
    /// Numbers are set explicitly and not in declaration order, so Statistics is 4 though listed
    /// second; casts to and from int follow these values.
    /// </summary>
    public enum StatusesPreferenceRule
    {
        All = 0,
        Statistics = 4,
        Children = 1,
        Type = 2,
        Uid = 3
    }

    protected StatusesPreferenceRule m_rule;
    protected string m_type;
    protected Guid m_uid;
    protected string m_name;

    public StatusesPreference(StatusesPreferenceRule rule, string type, Guid uid, string name)
    {
        m_rule = rule;
        m_type = type;
        m_uid = uid;
        m_name = name;
    }

    public virtual StatusesPreferenceRule Rule
    {
        get { return m_rule; }
        set { m_rule = value; }
    }

    public virtual string Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public virtual Guid Uid
    {
        get { return m_uid; }
        set { m_uid = value; }
    }

    public virtual string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }
}
