/*
 * Converts C++ source text to Python in a fixed order of stages. Convert prepares the source,
 * packs it with a fresh context and symbol table into a job, and then runs DoConversion either
 * directly or on a shared background worker, pumping UI messages until the worker is done.
 * DoConversion preprocesses the code and runs four TypeScanner passes. It then runs the main pass,
 * appends classes, helper code and a main entry guard, applies the final pass and post-processing,
 * and stores the text on the job. App.CancelRequested is checked between stages, and a cancelled
 * job yields an empty string.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CPlusToPythonConverter
{
    class ConversionEngine
    {
        /// <summary>
        /// Created once in the static constructor and reused by every asynchronous Convert call,
        /// with progress reporting and cancellation enabled.
        /// </summary>
        static readonly BackgroundWorker worker;

        /// <summary>
        /// Set by ConversionCompleted; Convert clears it before each asynchronous run and checks it
        /// afterwards.
        /// </summary>
        static Exception workerError;

        static ConversionEngine()
        {
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;

            // BackgroundWorker passes an exception thrown in DoWork to RunWorkerCompleted through
            // e.Error rather than letting it propagate, so both handlers are needed.
            worker.DoWork += new DoWorkEventHandler(DoConversion);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ConversionCompleted);
        }


        /// <summary>
        /// Keeps what the worker threw, so that Convert fails as a direct conversion does.
        /// </summary>
        static void ConversionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            workerError = e.Error;
        }


        static void DoConversion(object sender, DoWorkEventArgs e)
        {
            ConversionJob job = e.Argument as ConversionJob;

            bool isSnippet = false;

            string code = job.Source;

            // An empty source skips preprocessing and scanning and leaves isSnippet false, but it
            // still goes through the main and final passes.
            if (code.Length > 0)
            {
                code = Preprocessor.Process(job.Source, true, job.SourcePath);

                if (App.CancelRequested)
                    return;

                isSnippet = TypeScanner.IsSnippet(code);

                TypeScanner.Scan(code, ScanPass.TypesAndStaticMembers, isSnippet, false, job.SourcePath);

                if (App.CancelRequested)
                    return;

                TypeScanner.Scan(code, ScanPass.BaseClasses, isSnippet, false, job.SourcePath);

                if (App.CancelRequested)
                    return;

                // Of the four scan passes, this one alone receives job.HasDeclarations; the others
                // pass false.
                TypeScanner.Scan(code, ScanPass.Members, isSnippet, job.HasDeclarations, job.SourcePath);

                if (App.CancelRequested)
                    return;

                TypeScanner.Scan(code, ScanPass.BaseClassMembers, isSnippet, false, job.SourcePath);

                if (App.CancelRequested)
                    return;
            }

            bool hasMain, mainTakesArgs;

            // MainPass reports through hasMain and mainTakesArgs whether an entry guard is added
            // below; GlobalScope classes are appended directly after its output.
            code = ConversionPasses.MainPass(code, false, false, isSnippet, job.HasDeclarations, job.SourcePath, job.Context, job.Symbols, out hasMain, out mainTakesArgs) + GlobalScope.GetAllClasses();

            if (App.CancelRequested)
                return;

			if (HelperCode.HasHelpers)
			{
                string helpers = "";

                // Helpers are separated from each other, and from the code before them, by one
                // blank line.
                foreach (var helper in HelperCode.Helpers)
				{
					if (helpers.Length > 0)
                        helpers = helpers + Environment.NewLine + Environment.NewLine;

                    helpers = helpers + HelperCode.GetHelperCode(helper, false);
                }

                code = code + Environment.NewLine + Environment.NewLine + helpers;
			}
            
			code = code + HelperClasses.Code;

            // For example, with mainTakesArgs true the output ends with a blank line, "if __name__
            // == '__main__':" and an indented "main([])".
            if (hasMain)
            {
                code = code.TrimEnd();
                code = code + Environment.NewLine;
                code = code + Environment.NewLine + "if __name__ == '__main__':";
                
                if (mainTakesArgs)
                    code = code + Environment.NewLine + OutputFormat.IndentUnit + "main([])";
                else
                    code = code + Environment.NewLine + OutputFormat.IndentUnit + "main()";
            }

            string result = ConversionPasses.FinalPass(code, job.SourcePath, job.IsFullConversion);

            // Returning here leaves job.Result at its initial empty string, which Convert then
            // returns.
            if (App.CancelRequested)
                return;

            PostProcessor.Apply(ref result);

			job.SetResult(result);
        }


        public static string Convert(string source, bool isFullConversion, string sourcePath, string targetPath)
        {
			// The finally block resets this flag even when an exception occurs;
			// SampleRunner.LoadSample checks it and ignores requests while it is set.
			App.ConversionInProgress = true;

			try
			{
				bool hasDeclarations = false;

				ConversionContext context = new ConversionContext();

				SymbolTable symbols = new SymbolTable();

				string prepared;

				int lineCount;

				// Prepare may set hasDeclarations and receives the context and symbols that the
				// job then carries on to MainPass.
				prepared = Preprocessor.Prepare(source, out lineCount, true, isFullConversion, sourcePath, targetPath, ref hasDeclarations, null, context, symbols);

				if (App.CancelRequested)
					return "";

                ConversionJob job = new ConversionJob(prepared, isFullConversion, sourcePath, targetPath, hasDeclarations, context, symbols);
				
				// Runs on the calling thread, so exceptions propagate directly.
				if (MainForm.ConvertSynchronously)
					DoConversion(null, new DoWorkEventArgs(job));
				else
				{
					workerError = null;
					worker.RunWorkerAsync(job);

					// DoEvents keeps the UI processing messages while this call blocks until the
					// worker finishes.
					while (worker.IsBusy)
						Application.DoEvents();

					// ExceptionDispatchInfo rethrows the worker's exception with its original
					// stack trace, matching the synchronous path.
					if (workerError != null)
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(workerError).Throw();
				}

				return job.Result;
			}
			finally
			{
				App.ConversionInProgress = false;
			}
        }


        /// <summary>
        /// Carries the inputs and shared state to DoConversion through DoWorkEventArgs.Argument and
        /// brings the output back through SetResult.
        /// </summary>
        private class ConversionJob
        {
            public string Source { get; private set; } = "";

			public string Result { get; private set; } = "";

			public bool IsFullConversion { get; private set; }

			public string SourcePath { get; private set; }

			public string TargetPath { get; private set; }

			public bool HasDeclarations { get; private set; }

            public ConversionContext Context { get; private set; }

            public SymbolTable Symbols { get; private set; }

			public ConversionJob(string source, bool isFullConversion, string sourcePath, string targetPath, bool hasDeclarations, ConversionContext context, SymbolTable symbols)
			{
                this.Source = source;
                this.IsFullConversion = isFullConversion;
				this.SourcePath = sourcePath;
				this.TargetPath = targetPath;
				this.HasDeclarations = hasDeclarations;
				this.Context = context;
				this.Symbols = symbols;
			}


			public void SetResult(string result)
			{
				this.Result = result;
			}
		}
    }
}
