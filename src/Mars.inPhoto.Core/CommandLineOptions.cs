namespace Mars.inPhoto.Core
{
    /// <summary>The program's command line: <c>-autocapture</c> and <c>-source &lt;camera id&gt;</c>.</summary>
    public class CommandLineOptions
    {
        /// <summary>Capture as soon as the preview starts.</summary>
        public bool AutoCapture { get; private set; }

        /// <summary>The camera to use, or null.</summary>
        public string Source { get; private set; }

        /// <summary>False when an option is unknown or lacks its value.</summary>
        public bool IsValid { get; private set; }

        public static CommandLineOptions Parse(string[] args)
        {
            var options = new CommandLineOptions { IsValid = true };
            // Parsing stops at the first invalid option.
            for (var i = 0; i < args.Length && options.IsValid; i++)
            {
                // Option names ignore case.
                switch (args[i].ToLowerInvariant())
                {
                    case "-autocapture":
                        options.AutoCapture = true;
                        break;
                    case "-source":
                        // ++i consumes the value, so "-source cam1" sets Source to "cam1".
                        // "-source" as the last argument is invalid.
                        options.IsValid = ++i < args.Length;
                        options.Source = options.IsValid ? args[i] : null;
                        break;
                    default:
                        // Any other argument, a stray value included, makes the line invalid.
                        options.IsValid = false;
                        break;
                }
            }
            return options;
        }
    }
}
