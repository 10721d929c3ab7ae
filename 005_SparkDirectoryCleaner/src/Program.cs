/*
 * Runs a console tool that cleans a directory: it deletes empty sub-directories, directory
 * content, sub-directory content, files, or the directory itself, as chosen on the command line.
 * Main installs a native console-control handler, parses the command line into a static parameters
 * object, logs free space and total size, and then calls the matching DirectoryInfo extension
 * method with a cancellation token. A ManualResetEvent tells the handler whether a clean is
 * running. When one is running, the handler cancels the token and blocks until Main sets the event
 * again. Every outcome maps to a DirectoryCleanerExitCode value that becomes the process exit
 * code.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM.Converters;
using Spark.Utils.Win32;

namespace Spark.Directory.Cleaner
{
	/// <summary>
	/// Console entry point; all state is static, so Main and the helper methods share the parsed
	/// parameters and the shutdown handler.
	/// </summary>
	class Program
	{
		#region Windows native console shutdown handler 
		
		/// <summary>
		/// Reference of the handler to be managed by the platform Garbage Collector
		/// </summary>
		private static Spark.Utils.Win32.kernel32.Kernel32ShutdownHandler ShutdownHandler;

		#endregion

		#region Private data members

		/// <summary>
		/// Logger for the whole tool; most messages go through it rather than straight to the
		/// console.
		/// </summary>
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Program));

		/// <summary>
		/// Command Line Parameters
		/// </summary>
		private static CommandLineParameters parameters = null;

		#endregion

		/// <summary>
		/// Returns a DirectoryCleanerExitCode cast to int, so the calling shell sees why the run
		/// stopped: handler install failure, a parsing or validation error, an unknown action, an
		/// exception, an aborted clean, or Completed.
		/// </summary>
		static int Main(string[] args)
		{
			#region Logging Startup

			//Do not use any debug information in the first logging messages
			//Debugger is usually not attached on startup
			log4net.Config.XmlConfigurator.Configure();
			log.Info(string.Format("------------------ Spark.Directory.Cleaner ------------------"));

			#endregion


			#region Install Windows native console shutdown handler

			//
			// Create shutdown handling services and the respective cancellation token
			// for the long running operations that can be interrupted by the
			// eventual shutdown event.
			//
			var cancelEvent= new ManualResetEvent(true);
			// The token from this source is passed to every clean call, and the shutdown handler
			// cancels it; both live in locals captured by the handler lambda.
			var cts = new CancellationTokenSource();				
			var token = cts.Token;

			// The delegate is kept in a static field because native code holds only a function
			// pointer to it, and a collected delegate could not be called back on shutdown.
			ShutdownHandler
				=
				new Spark.Utils.Win32.kernel32.Kernel32ShutdownHandler
					(
						(shutdownReason) =>
						{
							log.WarnFormat("Console shutdown requested. Reason = {0}", shutdownReason);
														
							// WaitOne(0) tests the event without blocking; it is unsignaled only
							// between Reset before the clean and Set after it, so false here means
							// a clean is in progress.
							if (!cancelEvent.WaitOne(0))
							{
								// Clean operation is running 
								// we can abort it
								log.WarnFormat("Aborting clean operation...");
								
								// Interrupt the Clean operation
								cts.Cancel();

								// Wait for the clean operation to safely finish
								cancelEvent.WaitOne(Timeout.Infinite); 

								// Proceed with the shutdown event.
								// Main thread will resume the clean protocol and will terminate the process
								log.WarnFormat("Clean operation successfully aborted.");
							
								// Signal the event as handled
								return true;
							}
							else
							{
								// Clean operation already terminated

								log.WarnFormat("Clean operation was already completed when receiving the shutdown request.");

								// Proceed with the shutdown event.
								// Main thread will terminate the process
								return false;							
							}
							


						}
					);

			// Install the custom handler for the console control events.
			if (!Spark.Utils.Win32.kernel32.SetConsoleCtrlHandler(ShutdownHandler, true))
			{
				// Any error during handler installation results into an immediate exit

				// Complete LAST ERROR is retrieved by calling the native backend.
				var nativeErrorCode = Spark.Utils.Win32.kernel32.GetLastError();
				
				log.ErrorFormat
					(
						"Error while installing native Console Control Handler. Native error code = {0}.",
						nativeErrorCode
					);

				// The handler is installed before parsing, so a failure here ends the run before
				// any argument is read.
				return (int)DirectoryCleanerExitCode.InstallShutdownEventsHandlerFailed;

				
			}

			#endregion

			// On success this also assigns the static parameters field; on any other result that
			// field stays null and must not be used.
			DirectoryCleanerExitCode result
				= CheckAndParseCommandLine();

			// Any code other than Completed returns here, HelpShown included, because
			// CheckAndParseCommandLine has already shown usage or logged the error.
			if (result != DirectoryCleanerExitCode.Completed)
			{
				return (int)result;
			}

			if (result == DirectoryCleanerExitCode.HelpShown)
			{
				return (int)DirectoryCleanerExitCode.HelpShown;
			}


			// ensure the directory exists
			DirectoryInfo directoryInfo = new DirectoryInfo(parameters.Directory);
			// The directory is checked again here, just before the DirectoryInfo that the clean
			// actions receive is used.
			if (!directoryInfo.Exists)
			{
				//
				// signal error
				//
				log.ErrorFormat("Directory {0} does not exist.", parameters.Directory);
				
				ShowPressKeyToTerminateIfDebuggerIsAttached();

				return (int)DirectoryCleanerExitCode.ParameterDirectoryDoesNotExist;
			}


			result = DirectoryCleanerExitCode.Completed;

			// high precision Timer used to calculate the operation execution time
			System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();

			// Complete Clean operation result
			DirectoryOperationResult cleaningResult = new DirectoryOperationResult();

			// Execute the required action
			try
			{

				// Both summaries are printed while the event is still signaled, so a shutdown
				// during this phase makes the handler return false without waiting.
				PrintActionSummary();

				PrintDirectorySizeDetails(directoryInfo);

				// From here until Set after the try block, the handler treats the clean as running
				// and will cancel the token and wait.
				cancelEvent.Reset();

				stopWatch.Start();

				// Except for DeleteDirectory, each action chooses its overload from the two
				// presence flags: pattern plus date, pattern only, date only, or neither.
				switch (parameters.CleanAction)
				{
					case CleanAction.DeleteEmptySubDirectories:

						if (parameters.HasSearchPatternParameter)
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteEmptySubDirectories(parameters.SearchPattern, parameters.Recursive, parameters.CreationTimeUtcOlderThan, token);
							}
							else
							{
								cleaningResult = directoryInfo.DeleteEmptySubDirectories(parameters.SearchPattern, parameters.Recursive, token);
							}
						}
						else
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteEmptySubDirectories(parameters.CreationTimeUtcOlderThan, parameters.Recursive, token);
							}
							else
							{
								// Without a pattern switch the sub-directory search uses "*",
								// which matches every name.
								cleaningResult = directoryInfo.DeleteEmptySubDirectories("*", parameters.Recursive, token);
							}
						}
	
						break;

					case CleanAction.DeleteDirectoryContent:

						if (parameters.HasSearchPatternParameter)
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteContent(parameters.SearchPattern, parameters.Recursive, parameters.CreationTimeUtcOlderThan, token);
							}
							else
							{
								cleaningResult = directoryInfo.DeleteContent(parameters.SearchPattern, parameters.Recursive, token);
							}
						}
						else
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteContent(parameters.CreationTimeUtcOlderThan, parameters.Recursive, token);
							}
							else
							{
								// With neither switch this overload receives only the token, so
								// the Recursive value is not passed for this action.
								cleaningResult = directoryInfo.DeleteContent(token);
							}
						}
						
						break;

					case CleanAction.DeleteSubDirectoriesContent:

						if (parameters.HasSearchPatternParameter)
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteSubDirectoriesContent(parameters.SearchPattern, parameters.Recursive, parameters.CreationTimeUtcOlderThan, token);
							}
							else
							{
								cleaningResult = directoryInfo.DeleteSubDirectoriesContent(parameters.SearchPattern, parameters.Recursive, token);
							}
						}
						else
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteSubDirectoriesContent(parameters.CreationTimeUtcOlderThan, parameters.Recursive, token);
							}
							else
							{
								cleaningResult = directoryInfo.DeleteSubDirectoriesContent("*", parameters.Recursive, token);
							}
						}
						
						break;

					case CleanAction.DeleteFiles:

						if (parameters.HasSearchPatternParameter)
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteFiles(parameters.SearchPattern, parameters.Recursive, parameters.CreationTimeUtcOlderThan, token);
							}
							else
							{
								cleaningResult = directoryInfo.DeleteFiles(parameters.SearchPattern, parameters.Recursive, token);
							}
						}
						else
						{
							if (parameters.HasCreationTimeUtcOlderThanParameter)
							{
								cleaningResult = directoryInfo.DeleteFiles(parameters.CreationTimeUtcOlderThan, parameters.Recursive, token);
							}
							else
							{
								// The file default is "*.*" rather than the "*" used for
								// directories.
								cleaningResult = directoryInfo.DeleteFiles("*.*", parameters.Recursive, token);
							}
						}
						
						break;

					case CleanAction.DeleteDirectory:

						// DeleteDirectory takes no pattern or date even when those switches were
						// given; PrintActionSummary reports it the same way.
						cleaningResult = directoryInfo.DeleteDirectory(parameters.Recursive, token);

						break;

					// Any other action value shows usage and returns ParameterUnknownAction.
					default:
						ShowUsage();
						return (int)DirectoryCleanerExitCode.ParameterUnknownAction;
				}

				stopWatch.Stop();

				
				
				// An action can also stop early by returning a result with IsCompleted false
				// instead of throwing; both ways are reported as Aborted.
				if (cleaningResult.IsCompleted)
				{
					result = DirectoryCleanerExitCode.Completed;
					log.InfoFormat("Clean action successfully completed in {0:f3} seconds.", stopWatch.Elapsed.TotalSeconds);
				}
				else
				{
					result = DirectoryCleanerExitCode.Aborted;
					log.WarnFormat("Clean action was interrupted by user after {0:f3} seconds.", stopWatch.Elapsed.TotalSeconds);
				}

			}
			catch (OperationCanceledException)
			{
				// Cancellation that surfaces as an exception is timed and reported exactly like
				// the incomplete-result path above.
				stopWatch.Stop();

				result = DirectoryCleanerExitCode.Aborted;
				log.WarnFormat("Clean action was interrupted by user after {0:f3} seconds.", stopWatch.Elapsed.TotalSeconds);

			}
			catch (Exception ex)
			{
				// Logs the action, the directory and the message, with the full exception, before
				// returning DeleteActionExceptionError.
				log.Error(string.Format("Error while executing clean action '{0}' on directory {1}. Details: {2}", parameters.CleanAction, parameters.Directory, ex.Message), ex);

				ShowPressKeyToTerminateIfDebuggerIsAttached();

				return (int)DirectoryCleanerExitCode.DeleteActionExceptionError;
			}
			

			// Signal normal completion of the shutdown event handling
			cancelEvent.Set();

			// The event was set just above, so a handler that was waiting is released, and main
			// returns the Completed or Aborted code.
			ShowPressKeyToTerminateIfDebuggerIsAttached();

			return (int)result;
		}

		/// <summary>
		/// Validates in a fixed order, each failure returning its own exit code: help, then the
		/// directory switch and its existence, then the action switch, then the optional pattern
		/// and date. Only when all pass is the static parameters field assigned.
		/// </summary>
		private static DirectoryCleanerExitCode CheckAndParseCommandLine()
		{
			CommandLineParameters cleanerParams = new CommandLineParameters();

			try
			{


				CommandLineParser parser
					= new CommandLineParser(cleanerParams);

				// The parser reads Environment.CommandLine and fills the attributed properties of
				// cleanerParams by their switch names.
				parser.Parse(Environment.CommandLine);


				// Help is checked first, so a help switch wins over missing or invalid other
				// switches.
				if (cleanerParams.ShowHelp)
				{
					ShowUsage();
					return DirectoryCleanerExitCode.HelpShown;
				}


				// ensure the directory parameter has been specified
				if (
					!parser.HasSwitch("directory")
					||
					string.IsNullOrWhiteSpace(cleanerParams.Directory)
				)
				{
					//
					// signal error
					//
					log.Error("Directory parameter is missing or an empty string.");

					ShowUsage();

					return DirectoryCleanerExitCode.ParameterDirectoryIsMissing;
				}

				// ensure the directory exists
				if (!System.IO.Directory.Exists(cleanerParams.Directory))
				{
					//
					// signal error
					//
					log.ErrorFormat("Directory {0} does not exist.", cleanerParams.Directory);
					

					// A missing directory only pauses under a debugger here; it does not print
					// usage, since the arguments were well formed.
					ShowPressKeyToTerminateIfDebuggerIsAttached();

					return DirectoryCleanerExitCode.ParameterDirectoryDoesNotExist;
				}


				// ensure the clean action has been specified
				if (
					!parser.HasSwitch("action")
					||
					cleanerParams.CleanAction == CleanAction.None
				)
				{
					//
					// signal error
					//
					log.Error("Clean action parameter is missing or an empty string.");


					ShowUsage();

					return DirectoryCleanerExitCode.ParameterActionIsMissing;
				}

				// check if pattern has been specified
				cleanerParams.HasSearchPatternParameter = parser.HasSwitch("pattern");


				// check if older DateTime has been specified and parse it
				cleanerParams.HasCreationTimeUtcOlderThanParameter = parser.HasSwitch("older");

				// Presence is taken from the parser, not from the property values, because the
				// defaults are empty strings and cannot show whether a switch was given.
				if (cleanerParams.HasCreationTimeUtcOlderThanParameter)
				{
					try
					{
						// Only when the older switch is present is the string parsed as an ISO8601
						// invariant date; a parse failure returns
						// ParameterOlderThanTimeSpanStringParseError.
						cleanerParams.CreationTimeUtcOlderThan = cleanerParams.CreationTimeUtcOlderThanString.FromISO8601InvariantString();
					}
					catch (Exception parseEx)
					{
						//
						// signal error
						//
						log.Error(string.Format("Creation time UTC older than string cannot be parsed. Details: {0}", parseEx.Message), parseEx);
												
						ShowUsage();
						
						return DirectoryCleanerExitCode.ParameterOlderThanTimeSpanStringParseError;

					}
				}

				// The parsed object is published only after every check has passed.
				parameters = cleanerParams;

				return DirectoryCleanerExitCode.Completed;

			}
			catch (AggregateException aggrEx)
			{
				// Each inner exception is logged on its own line so that several parse errors can
				// all be seen.
				log.Error("Error while parsing command line. Inner exceptions are:");

				// write out the exception details
				foreach (Exception innerEx in aggrEx.InnerExceptions)
				{
					log.Error("", innerEx);
				}

				ShowUsage();

				return DirectoryCleanerExitCode.CommandLineParsingUnknownError;
			}
			catch (Exception ex)
			{
				log.Error("Error while parsing command line.", ex);

				ShowUsage();

				return DirectoryCleanerExitCode.CommandLineParsingUnknownError;
			}
		}

		/// <summary>
		/// Prints the usage text embedded in the assembly, then pauses under a debugger; a read
		/// failure is logged and not rethrown.
		/// </summary>
		private static void ShowUsage()
		{
			try
			{
				// The resource name has to match the embedded file's manifest name, namespace and
				// folder included, or the read fails and only the error is logged.
				var sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Spark.Directory.Cleaner.Resources.Usage.txt"));
				while (!sr.EndOfStream)
				{
					Console.WriteLine(sr.ReadLine());
				}
			}
			catch (Exception ex)
			{
				log.Error("Error while reading Usage file.", ex);
			}

			ShowPressKeyToTerminateIfDebuggerIsAttached();
		}

		/// <summary>
		/// Called on most exit paths so that a console started from a debugger stays open until a
		/// key is pressed.
		/// </summary>
		private static void ShowPressKeyToTerminateIfDebuggerIsAttached()
		{
			//
			// DEBUG ONLY
			//
			if (System.Diagnostics.Debugger.IsAttached)
			{
				Console.WriteLine("press a key to terminate...");
				// ReadKey(true) does not echo the pressed key to the console.
				Console.ReadKey(true);
			}
		}

		/// <summary>
		/// Logs one line describing the action and the options that change its scope, matching the
		/// overload that Main will pick.
		/// </summary>
		private static void PrintActionSummary()
		{

			Console.WriteLine("- ACTION");
			// signal start action
			if (parameters.CleanAction == CleanAction.DeleteDirectory)
			{
				log.InfoFormat("Executing clean action '{0}' with {1} on directory {2}...",
					parameters.CleanAction,
					parameters.Recursive ? "recursion" : "NO recursion",
					parameters.Directory);
			}
			else
			{
				if (parameters.HasSearchPatternParameter)
				{
					if (parameters.HasCreationTimeUtcOlderThanParameter)
					{
						// The placeholders are not in argument order: {3} is the date and {4} is
						// the pattern. Adding an argument means checking every index.
						log.InfoFormat("Executing clean action '{0}' on elements which respect the pattern '{4}' older than {3} with {1} on directory {2}...",
							parameters.CleanAction,
							parameters.Recursive ? "recursion" : "NO recursion",
							parameters.Directory,
							parameters.CreationTimeUtcOlderThan.ToDebugInvariantString(),
							parameters.SearchPattern);
					}
					else
					{
						log.InfoFormat("Executing clean action '{0}' on elements which respect the pattern '{3}' with {1} on directory {2}...",
							parameters.CleanAction,
							parameters.Recursive ? "recursion" : "NO recursion",
							parameters.Directory,
							parameters.SearchPattern);
					}
				}
				else
				{
					if (parameters.HasCreationTimeUtcOlderThanParameter)
					{
						log.InfoFormat("Executing clean action '{0}' on elements older than {3} with {1} on directory {2}...",
							parameters.CleanAction,
							parameters.Recursive ? "recursion" : "NO recursion",
							parameters.Directory,
							parameters.CreationTimeUtcOlderThan.ToDebugInvariantString());
					}
					else
					{
						log.InfoFormat("Executing clean action '{0}' with {1} on directory {2}...",
							parameters.CleanAction,
							parameters.Recursive ? "recursion" : "NO recursion",
							parameters.Directory);
					}
				}

			}


		}

		/// <summary>
		/// Logs drive free space and the directory's total size; it is called before the clean
		/// starts, so the sizes are the ones before deletion.
		/// </summary>
		private static void PrintDirectorySizeDetails(DirectoryInfo directoryInfo)
		{


			Console.WriteLine("- DIRECTORY SIZE DETAILS:");

			BytesToNearestMeasureUnitConverter bytesConverter 
				= new BytesToNearestMeasureUnitConverter();

			// The two queries have separate try blocks, so a free-space failure still lets the
			// size be calculated, and neither error stops the clean.
			try
			{
				// Print Directory Free Space details
				DirectoryFreeSpace freeSpace = directoryInfo.GetFreeSpace();

				log.InfoFormat("Free bytes available:       {0}", bytesConverter.Convert(freeSpace.FreeBytesAvailable, freeSpace.GetType(), null, System.Globalization.CultureInfo.CurrentCulture));
				log.InfoFormat("Total number of bytes:      {0}", bytesConverter.Convert(freeSpace.TotalNumberOfBytes, freeSpace.GetType(), null, System.Globalization.CultureInfo.CurrentCulture));
				log.InfoFormat("Total number of free bytes: {0}", bytesConverter.Convert(freeSpace.TotalNumberOfFreeBytes, freeSpace.GetType(), null, System.Globalization.CultureInfo.CurrentCulture));
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Error while asking directory free space details. Details: {0}", ex.Message), ex);
			}

			try
			{
				// Print Directory Size Details
				System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();

				// The size is timed on its own, since a full walk of a large tree can take a
				// noticeable time before the clean begins.
				long size = directoryInfo.GetTotalSize(true);

				stopWatch.Stop();

				log.InfoFormat("Total size in bytes:        {0} - (Calculated in {1:f3} seconds)"
								, bytesConverter.Convert(size, null, null, System.Globalization.CultureInfo.CurrentCulture)
								, stopWatch.Elapsed.TotalSeconds);
			}
			catch (Exception ex)
			{
				log.Error(string.Format("Error while asking directory total size. Details: {0}", ex.Message), ex);
			}


			Console.WriteLine();
		}

		#region Private classes
		
		/// <summary>
		/// Target object for CommandLineParser: attributed properties take switch values, and the
		/// unattributed Has* and CreationTimeUtcOlderThan properties are filled in later by
		/// CheckAndParseCommandLine.
		/// </summary>
		private class CommandLineParameters
		{
			/// <summary>
			/// The defaults mean "not given": an empty directory fails validation, and
			/// CleanAction.None fails the action check.
			/// </summary>
			public CommandLineParameters()
			{
				ShowHelp = false;
				Directory = String.Empty;
				CleanAction = CleanAction.None;
				Recursive = false;
				SearchPattern = string.Empty;
				HasSearchPatternParameter = false;
				CreationTimeUtcOlderThanString = string.Empty;
				CreationTimeUtcOlderThan = DateTime.MinValue;
				HasCreationTimeUtcOlderThanParameter = false;
			}


			#region Help
			/// <summary>
			/// Each switch takes a long name plus a one-letter alias; CheckAndParseCommandLine
			/// queries the long names with HasSwitch.
			/// </summary>
			[CommandLineParserSwitch("help", "Shows the usage.")]
			[CommandLineParserAlias("h")]
			public bool ShowHelp { get; set; }
			#endregion

			#region Directory
			[CommandLineParserSwitch("directory", "Directory on which the clean action will be executed.")]
			[CommandLineParserAlias("d")]
			public String Directory { get; set; }
			#endregion

			#region CleanAction
			[CommandLineParserSwitch("action", "Clean action to be executed.")]
			[CommandLineParserAlias("a")]
			public CleanAction CleanAction { get; set; }
			#endregion

			#region Recursive
			[CommandLineParserSwitch("recursive", "Specifies if the delete action is recursive on the sub-directories or it involves only the top level directory specified by the Directory parameter.")]
			[CommandLineParserAlias("r")]
			public bool Recursive { get; set; }
			#endregion

			#region SearchPattern
			[CommandLineParserSwitch("pattern", "Delete pattern applied on the search of the elements to be deleted based on the specified action.")]
			[CommandLineParserAlias("p")]
			public String SearchPattern { get; set; }
			/// <summary>
			/// Not bound by the parser; set from HasSwitch("pattern") after parsing.
			/// </summary>
			public bool HasSearchPatternParameter { get; set; }
			#endregion
			
			#region CreationTimeUtcOlderThan
			[CommandLineParserSwitch("older", "Clean action is executed only on directories or files older than the specified value: the value is a string representing an ISO8601 DateTime value.")]
			[CommandLineParserAlias("o")]
			public string CreationTimeUtcOlderThanString { get; set; }
			/// <summary>
			/// Stays DateTime.MinValue unless the older switch was present and its string parsed
			/// without error.
			/// </summary>
			public DateTime CreationTimeUtcOlderThan { get; set; }
			public bool HasCreationTimeUtcOlderThanParameter { get; set; }
			#endregion
		}

		#endregion

	}
}
