/*
 * Attributes that mark properties as switches for the CommandLineParser constructor taking an
 * object: one name and description per property, plus any number of aliases, which that
 * constructor gathers into the switch record.
 */
using System;

namespace Spark.Utils{

    [AttributeUsage( AttributeTargets.Property)]
    public class CommandLineParserSwitchAttribute : Attribute
    {
        public CommandLineParserSwitchAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }
        public string Description { get; private set; }

    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple=true)]
    public class CommandLineParserAliasAttribute : Attribute
    {
        public CommandLineParserAliasAttribute(string alias)
        {
            Alias = alias;
        }

        public string Alias { get; protected set; }

    }

}
