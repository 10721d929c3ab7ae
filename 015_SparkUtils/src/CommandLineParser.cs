/*
 * Parses one command-line string into an application name, values for registered switches,
 * leftover switch-like tokens and plain parameters. Switches are SwitchRecord objects. They are
 * registered by hand, or found through CommandLineParserSwitchAttribute on the properties of an
 * object given to the constructor. Each record compiles its name, aliases and value type into a
 * regular expression. Parse runs four stages over workingString, and each stage replaces the
 * tokens it matches with spaces. A matched switch goes through SwitchRecord.Notify, which stores
 * the value and writes it to a bound property.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Spark.Utils
{

    public class CommandLineParser
    {
        /// <summary>
        /// Text still to be consumed during Parse. It starts as everything after the application
        /// name, and each stage blanks out the tokens it claims so later stages do not see them
        /// again.
        /// </summary>
        private string workingString;
        /// <summary>
        /// Filled by SplitParameters and SplitUnhandledSwitches. Parse never clears these lists, so
        /// a second Parse on the same parser appends to the earlier results.
        /// </summary>
        private List<string> splitParameters;
        /// <summary>
        /// Registration order is matching order: HandleSwitches tries records in list order, and
        /// text taken by an earlier record is gone before a later record runs.
        /// </summary>
        private List<SwitchRecord> switches;
        private List<string> unhandledSwitches;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CommandLineParser()
        {
            workingString = String.Empty;
            splitParameters = new List<string>();
            switches = new List<SwitchRecord>();
            unhandledSwitches = new List<string>();
            CommandLine = string.Empty;
            ApplicationName = string.Empty;
        }

        /// <summary>
        /// Switch auto attribute handling constructor.
        /// </summary>
        /// <param name="classForAutoAttributes"></param>
        public CommandLineParser(Object classForAutoAttributes)
            : this()
        {
            {
                // check if class to evaluate is null
                if (classForAutoAttributes == null)
                {
                    throw new ArgumentNullException("classForAutoAttributes");
                }

                // init exceptions
                ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();

                // iterate through class members
                Parallel.ForEach(classForAutoAttributes.GetType().GetMembers(), member =>
                {
                    // Members are handled in parallel, so the order in which attribute-bound
                    // switches reach the list can change between runs. A failure for one member is
                    // queued instead of stopping the loop.
                    try
                    {
                        // look for a switch definition match
                        var attributes = member.GetCustomAttributes(true);
                        var switchAttr = attributes.OfType<CommandLineParserSwitchAttribute>().FirstOrDefault();

                        // if match found, extract switch definition data
                        if (switchAttr != null)
                        {
                            // check if is property
                            PropertyInfo prop = member as PropertyInfo;
                            // The attribute only counts on properties, and its AttributeUsage
                            // already limits it to them.
                            if (prop != null)
                            {
                                // extract switch name and description
                                string name = switchAttr.Name;
                                // A property type other than bool, string, int or an enum makes
                                // the SwitchRecord constructor below throw ArgumentException into
                                // the queue. GetSetMethod and GetGetMethod return public accessors
                                // only, so a property without a public setter gets its value kept
                                // in the record alone.
                                string desc = switchAttr.Description;

                                // get all alias definitions, if any
                                IEnumerable<string> aliases = attributes.OfType<CommandLineParserAliasAttribute>().Select(attribute => attribute.Alias);

                                // create the switch record
                                SwitchRecord record = new SwitchRecord(name, desc, prop.PropertyType, aliases);

                                // assign set method
                                record.SetMethod = prop.GetSetMethod();

                                // assign get method
                                record.GetMethod = prop.GetGetMethod();

                                // assign parent object
                                record.PropertyOwner = classForAutoAttributes;

                                // lock switch list and try to register the new switch
                                lock (switches)
                                {
                                    // List<T> does not support concurrent writers, and
                                    // RegisterSwitch reads the list for its duplicate checks, so
                                    // the check and the add must share one lock.
                                    RegisterSwitch(record);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        exceptions.Enqueue(ex);
                    }
                });

                // if there was any exception, throw an aggregate exception with all exceptions
                if (exceptions.Count > 0)
                {
                    // Thrown only after every member has been examined, so one exception reports
                    // all bad properties together.
                    throw new AggregateException(exceptions);
                }
            }

        }

        public string CommandLine { get; private set; }
        public string ApplicationName { get; private set; }
        public IEnumerable<string> Parameters { get { return splitParameters; } }
        public IEnumerable<SwitchRecord> Switches { get { return switches; } }

        /// <summary>
        /// Returns the value of the first switch defined with given name (case sensitive).
        /// </summary>
        /// <param name="name">Switch name</param>
        /// <returns></returns>
        public object this[string name]
        {
            // Looks up by the exact, case-sensitive Name only, so an alias does not find the
            // switch. An unknown name gives null; a known one gives SwitchRecord.Value, which
            // prefers the bound property's value.
            get { var record = switches.Where(s => s.Name == name).FirstOrDefault(); return record != null ? record.Value : null; }
        }

        public IEnumerable<string> UnhandledSwitches { get { return unhandledSwitches; } }

        public void RegisterSwitch(string name, string description, Type type)
        {
            // The record constructor rejects unsupported types and blank names before any
            // duplicate check runs.
            RegisterSwitch(new SwitchRecord(name, description, type));
        }
        
        public void RegisterSwitch(string name, string description, Type type, IEnumerable<string> aliases)
        {
            RegisterSwitch(new SwitchRecord(name, description, type, aliases));
        }

        /// <summary>
        /// A repeated name raises ArgumentException, while an alias already held by another switch
        /// raises InvalidOperationException; either way the list is left unchanged.
        /// </summary>
        public void RegisterSwitch(SwitchRecord record)
        {
            // check params
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            // check for already registered switch name
            if (switches.Where(s => s.Name == record.Name).FirstOrDefault() != null)
            {
                throw new ArgumentException(string.Format("Cannot register switch '{0}': a switch named '{0}' has already been registered before.", record.Name));
            }

            // check for already registered switch aliases
            foreach (var alias in record.Aliases)
            {
                SwitchRecord conflicting = switches.Where(s => s.Aliases.Contains(alias)).FirstOrDefault();
                if (conflicting != null)
                {
                    throw new InvalidOperationException(string.Format("Cannot register switch '{0}': an alias named '{1}' cannot be added for switch '{0}' because it has already been registered for switch '{2}'.", record.Name, alias, conflicting.Name));
                }
            }

            // add switch
            switches.Add(record);

        }

        /// <summary>
        /// True only once Notify has run for the record; like the indexer, it matches the exact
        /// Name and ignores aliases.
        /// </summary>
        public bool HasSwitch(string name)
        {
            var switchObj = switches.Where(s => s.Name == name).FirstOrDefault();
            return switchObj != null && switchObj.IsPresent;
        }

        /// <summary>
        /// Order matters because each stage only sees what earlier ones left. Take a bool switch v
        /// and a string switch out, and the line app.exe -v /out:x.txt --mode fast in.dat. This
        /// gives ApplicationName app.exe, v true, out x.txt, the unhandled --mode fast and the
        /// parameter in.dat.
        /// </summary>
        public void Parse(string commandLine)
        {
            CommandLine = commandLine;
            ExtractApplicationName();
            HandleSwitches();
            SplitUnhandledSwitches();
            SplitParameters();
        }

        private void ExtractApplicationName()
        {
            // The name is either a double-quoted run, kept with its quotes, or the first run of
            // non-space characters. For "C:\My App\a.exe" -x the name is the quoted part and the
            // remainder is " -x".
            Regex regex = new Regex(@"^(?<applicationName>("".*?""|(\S)+))(?<remainder>.*)", RegexOptions.ExplicitCapture);
            Match match = regex.Match(CommandLine);
            if (match != null && match.Groups["applicationName"] != null)
            {
                ApplicationName = match.Groups["applicationName"].Value;
                workingString = match.Groups["remainder"].Value;
            }
        }

        private void HandleSwitches()
        {
            foreach (SwitchRecord record in switches)
            {
                // Matching ignores case, so -V finds a switch named v. After the matches are
                // handled, each whole match, value included, is replaced by a space in
                // workingString.
                Regex regex = new Regex(record.Pattern, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
                MatchCollection matches = regex.Matches(workingString);
                
                if (matches != null)
                {
                    foreach (Match match in matches)
                    {
                        string value = null;
                        if (match.Groups != null && match.Groups["value"] != null)
                        {
                            value = match.Groups["value"].Value;
                        }
                        
                        // For a bool switch the optional suffix decides the value: -v+ gives true,
                        // -v- gives false. A bare -v flips the bound property's current value, or
                        // gives true when there is no bound property or its getter returns null.
                        if (record.Type == typeof(bool))
                        {
                            bool val = true;
                            if (match.Groups != null && match.Groups["value"] != null)
                            {
                                switch (value)
                                {
                                    case "+":
                                        val = true;
                                        break;
                                    case "-":
                                        val = false;
                                        break;
                                    case "":
                                        val = record.ReadValue == null ? true : !((bool)record.ReadValue);
                                        break;
                                }
                            }

                            record.Notify(val);
                            // Only the first occurrence of a bool switch is used, though the
                            // Replace below removes them all. Other types call Notify for every
                            // occurrence, so the last one wins.
                            break;
                        }
                        else if (record.Type == typeof(string))
                        {
                            // Quote characters are stripped anywhere in the value, not just at its
                            // ends.
                            record.Notify(value.Replace("\"", ""));
                        }
                        else if (record.Type == typeof(int))
                        {
                            // The pattern allows only an optional sign and digits, so only a value
                            // beyond the Int32 range, such as 99999999999, makes int.Parse throw.
                            // That ends Parse before the later stages run.
                            record.Notify(int.Parse(value));
                        }
                        else if (record.Type.IsEnum)
                        {
                            // The regex only admits declared member names, and Enum.Parse ignores
                            // case as the regex does, so HIGH maps to a member named High.
                            record.Notify(Enum.Parse(record.Type, value, true));
                        }
                    }
                }

                // now remove all matches
                workingString = regex.Replace(workingString, " ");
            }
        }

        private void SplitUnhandledSwitches()
        {
            if (!String.IsNullOrWhiteSpace(workingString))
            {
                // Catches switches that no record claimed, each with a value after a colon or
                // whitespace; the value may be quoted. For --mode fast the whole text --mode fast
                // is stored. A switch at the very end with no value does not match and is left for
                // SplitParameters.
                Regex regex = new Regex(@"(\s|^)(?<match>(-{1,2}|/)(.+?)(:{1}|\s)(?("")(.+?"")|(.+?)))(?=(\s|$|-|/))", RegexOptions.ExplicitCapture);
                MatchCollection matches = regex.Matches(workingString);
                if (matches != null)
                {
                    foreach (Match match in matches)
                    {
                        if (match.Groups != null && match.Groups["match"] != null)
                        {
                            unhandledSwitches.Add(match.Groups["match"].Value);
                        }
                    }
                }
                workingString = regex.Replace(workingString, " ");
            }
        }

        private void SplitParameters()
        {
            if (!String.IsNullOrWhiteSpace(workingString))
            {
                // Each token is either a double-quoted run, stored without its quotes, or a run of
                // non-space characters, so the leftover text "a b" c yields the parameters a b and
                // c.
                Regex regex = new Regex(@"((\s*(""(?<param>.+?)""|(?<param>\S+))))", RegexOptions.ExplicitCapture);
                MatchCollection matches = regex.Matches(workingString);
                if (matches != null)
                {
                    foreach (Match match in matches)
                    {
                        splitParameters.Add(match.Groups["param"].Value);
                    }
                }
                workingString = regex.Replace(workingString, " ");
            }
        }

        /// <summary>
        /// Defines an internally handled switch.
        /// </summary>
        public class SwitchRecord
        {
            /// <summary>
            /// Feeds BuildPattern together with Name, so any change here needs a pattern rebuild,
            /// as AddAlias does.
            /// </summary>
            private List<string> aliases;            

            internal SwitchRecord(string name, string description, Type type) : this(name, description, type, null) { }

            internal SwitchRecord(string name, string description, Type type, IEnumerable<string> aliases)
            {
                if (type == null)
                {
                    throw new ArgumentNullException("type");
                }
                // These four kinds are the only ones that BuildPattern and HandleSwitches can
                // match and convert.
                if (type != typeof(bool) && type != typeof(string) && type != typeof(int) && !type.IsEnum)
                {
                    throw new ArgumentException("Currently only Int, Bool, String and Enum are supported.");
                }
                Initialize(name, description, type, aliases);
            }

            internal object InternalValue { get; private set; }
            /// <summary>
            /// Built by BuildPattern from Name, aliases and Type; HandleSwitches turns it into a
            /// Regex on every Parse.
            /// </summary>
            internal string Pattern { get; private set; }
            
            /// <summary>
            /// [Internal] Used for auto attributes: the "getter" info of the owner property.
            /// </summary>
            internal MethodInfo GetMethod { get; set; }

            /// <summary>
            /// [Internal] Used for auto attributes: the "setter" info of the owner property.
            /// </summary>
            internal MethodInfo SetMethod { get; set; }

            /// <summary>
            /// [Internal] Used for auto attributes: the instance owner of the property.
            /// </summary>
            internal Object PropertyOwner { get; set; }

            /// <summary>
            /// [Internal] Used for auto attributes: access current value.
            /// </summary>
            internal object ReadValue
            {
                get
                {
                    // try to retrieve property value
                    if (PropertyOwner != null && GetMethod != null)
                    {
                        // MethodInfo.Invoke calls the bound public getter on its owner; an
                        // exception from the getter arrives wrapped in TargetInvocationException.
                        return GetMethod.Invoke(PropertyOwner, null);
                    }

                    // return
                    return null;
                }
            }

            /// <summary>
            /// Rebuilds Pattern so the next Parse also matches the new alias. An alias already on
            /// this switch raises ArgumentException and leaves the list unchanged.
            /// </summary>
            internal void AddAlias(string alias)
            {
                if (aliases.Contains(alias))
                {
                    throw new ArgumentException(string.Format("Cannot add alias '{0}' to switch '{1}': an alias named '{0}' already exists fo switch '{1}'.", alias, Name));
                }
                aliases.Add(alias);
                BuildPattern();
            }

            /// <summary>
            /// The property is written before InternalValue and IsPresent. If the setter throws,
            /// the record keeps its earlier state and the exception leaves Parse.
            /// </summary>
            internal void Notify(object value)
            {
                // if it has auto property, set value
                if (PropertyOwner != null && SetMethod != null)
                {
                    SetMethod.Invoke(PropertyOwner, new object[] { value });
                }

                // set value
                InternalValue = value;
                IsPresent = true;
            }
            
            private void Initialize(string name, string description, Type type, IEnumerable<string> aliases)
            {
                // check params
                if (String.IsNullOrWhiteSpace(name))
                {
                    throw new ArgumentException("Cannot initialize switch: 'name' parameter cannot be null, empty or white space.", "name");
                }
                if (type == null)
                {
                    throw new ArgumentNullException("type");
                }

                // build aliases
                if (aliases != null)
                {
                    // Groups the aliases by text to find repeats: for o, out, o the message names
                    // 'o' and nothing is stored.
                    var duplicatedAliases = from x in aliases group x by x into g where g.Count() > 1 select g.Key;
                    if (duplicatedAliases.Any())
                    {
                        string strAliases = string.Empty;
                        foreach (var alias in duplicatedAliases)
                        {
                            strAliases += string.Format("'{0}' ", alias);
                        }
                        throw new ArgumentException(string.Format("Cannot initialize switch '{0}': the aliases sequence contains duplicated entries. Duplicated values are {1}.", name, strAliases), "aliases");
                    }
                    this.aliases = new List<string>(aliases);
                }
                else
                {
                    this.aliases = new List<string>();
                }

                // initialize members
                Name = name;
                Description = description;
                Type = type;
                IsPresent = false;
                InternalValue = null;
                Pattern = string.Empty;
                GetMethod = null;
                SetMethod = null;
                PropertyOwner = null;

                // build pattern
                BuildPattern();
            }

            /// <summary>
            /// Joins the name and aliases into one alternation inside a fixed frame. A string
            /// switch out with alias o gets
            /// (\s|^)(?&lt;match&gt;(-{1,2}|/)(out|o)(?::|\s+))((?:")(?&lt;value&gt;.+?)(?:")|(?&lt;value&gt;\S+))(?=(\s|$)).
            /// That pattern accepts -out:x, --o x and /out "a b".
            /// </summary>
            private void BuildPattern()
            {
                // build main name pattern
                string strNames = Name;
                foreach (string alias in aliases)
                {
                    strNames += "|" + alias;
                }

                // beggining of name pattern
                string strNamePattern = @"(\s|^)(?<match>(-{1,2}|/)(";
                // end of name pattern
                string strEndPattern = @"(?=(\s|$))";

                string strValuePattern;
                if (Type == typeof(bool))
                {
                    // The value is an optional + or -, empty for a bare switch; the trailing
                    // lookahead requires whitespace or the end, so -vx does not match v.
                    strValuePattern = @")(?<value>(\+|-){0,1}))";
                }
                else if (Type == typeof(string))
                {
                    strValuePattern = @")(?::|\s+))((?:"")(?<value>.+?)(?:"")|(?<value>\S+))";
                }
                else if (Type == typeof(int))
                {
                    // Allows an optional sign and decimal digits only, so -n:+5 captures +5 while
                    // -n:0x10 does not match.
                    strValuePattern = @")(?::|\s+))((?<value>(-|\+)[0-9]+)|(?<value>[0-9]+))";
                }
                else if (Type.IsEnum)
                {
                    // The enum's declared member names become the only allowed values.
                    string[] enumerations = Enumerations.ToArray();
                    string strEnumerations = enumerations[0];
                    for (int i = 1; i < enumerations.Length; i++)
                    {
                        strEnumerations += "|" + enumerations[i];
                    }
                    strValuePattern = @")(?::|\s+))(?<value>" + strEnumerations + ")";
                }
                else
                {
                    throw new ArgumentException();
                }

                // Name and aliases are placed in the pattern unescaped, so any regex syntax in
                // them acts as regex.
                Pattern = strNamePattern + strNames + strValuePattern + strEndPattern;
            }

            public string Name { get; set; }
            public string Description { get; set; }
            public Type Type { get; private set; }
            public IEnumerable<string> Aliases { get { return aliases; } }

            /// <summary>
            /// Returns the bound property's value whenever its getter gives non-null. A boxed bool
            /// or int is never null, so for such properties Value shows the property even if the
            /// switch never appeared.
            /// </summary>
            public object Value
            {
                get
                {
                    // try to retrieve property value
                    if (ReadValue != null)
                    {
                        return ReadValue;
                    }

                    // return internal value
                    return InternalValue;
                }
            }

            public IEnumerable<string> Enumerations
            {
                get
                {
                    if (Type.IsEnum)
                    {
                        return Enum.GetNames(Type);
                    }
                    return null;
                }
            }

            /// <summary>
            /// Set only by Notify and never reset by Parse.
            /// </summary>
            public bool IsPresent { get; internal set; }
        }

    }

}
