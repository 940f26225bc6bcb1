/*
 * Reports exceptions to Airbrake's v3 notices endpoint over HTTPS. NotifyOfError installs a
 * certificate check, wraps the exception in an AirbrakeErrorNotification, serializes it to JSON
 * with Newtonsoft.Json and POSTs it, blocking until the reply arrives. The notification walks the
 * InnerException chain into one Error per exception, each with a backtrace parsed from the
 * StackTrace text. It also adds a Context holding machine, platform, assembly version and user
 * details, whose component and action come from the innermost exception's first frame. Failures
 * during serialization or the request are logged through Unity's Debug rather than thrown.
 */
using UnityEngine;
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A simple notifier for Airbrake v3 that sends exception-based errors
/// </summary>
public class AirbrakeClient : IErrorReporter
{
	/// <summary>
	/// Creates a new Airbrake notifier object with the specified ProjectID and ProjectKey
	/// </summary>
	/// <param name="projectID"></param>
	/// <param name="projectKey"></param>
	public AirbrakeClient(string projectID, string projectKey)
	{
		// Both values are stored as given and only read when DestinationUrl is built.
		ProjectID = projectID;
		ProjectKey = projectKey;
	}

	/// <summary>
	/// Gets the Airbrake ProjectID passed in the constructor of this object
	/// </summary>
	public string ProjectID { get; private set; }

	/// <summary>
	/// Gets the Airbrake ProjectKey passed in the constructor of this object
	/// </summary>
	public string ProjectKey { get; private set; }

	/// <summary>
	/// Gets the Destination URL (consisting of the ProjectID and ProjectKey) used for HTTPS requests
	/// </summary>
	public string DestinationUrl
	{ 
		get 
		{ 
			// Built on every read, so it reflects the current ProjectID and ProjectKey; the key
			// travels as a query parameter.
			return string.Format("https://airbrake.io/api/v3/projects/{0}/notices?key={1}",ProjectID,ProjectKey);
		}
	}

	/// <summary>
	/// Certificate check for the server. A name mismatch or missing certificate fails outright.
	/// Chain errors are judged by rebuilding the chain with online revocation checking for the
	/// whole chain and a one-minute fetch timeout. If every chain status is
	/// RevocationStatusUnknown, the certificate is accepted without a rebuild.
	/// </summary>
	bool MyRemoteCertificateValidationCallback(System.Object sender,System.Security.Cryptography.X509Certificates.X509Certificate certificate,System.Security.Cryptography.X509Certificates.X509Chain chain,System.Net.Security.SslPolicyErrors sslPolicyErrors) 
	{
		// A certificate for another name, or none, is refused; errors in the chain are
		// looked at below.
		bool isOk = (sslPolicyErrors & ~System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) == System.Net.Security.SslPolicyErrors.None;
   		// If there are errors in the certificate chain, 
   		// look at each error to determine the cause.
   		if(sslPolicyErrors != System.Net.Security.SslPolicyErrors.None) 
		{
   			// This runs for any policy error, not just chain errors. A name mismatch has already
   			// set isOk to false, and this loop can only lower it further.
   			for(int i=0; i<chain.ChainStatus.Length; i++)
			{
				// Revocation status that could not be determined is tolerated. Every other status
				// triggers a rebuild, once per such status.
				if(chain.ChainStatus[i].Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown)
				{
					chain.ChainPolicy.RevocationFlag = System.Security.Cryptography.X509Certificates.X509RevocationFlag.EntireChain; 
					chain.ChainPolicy.RevocationMode = System.Security.Cryptography.X509Certificates.X509RevocationMode.Online; 
					chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0,1,0); 
					chain.ChainPolicy.VerificationFlags = System.Security.Cryptography.X509Certificates.X509VerificationFlags.AllFlags; 
					// The cast requires the certificate object to be an X509Certificate2.
					bool chainIsValid = chain.Build((System.Security.Cryptography.X509Certificates.X509Certificate2)certificate); 
					if (!chainIsValid)
					{ 
						isOk = false;
					}
				}
			}	
		}
   		return isOk;
	}
	/// <summary>
	/// Notifies Airbrake of an error that has been caught
	/// </summary>
	/// <param name="error"></param>
	public void NotifyOfError(Exception error, string UserName, string UserId)
	{
		// ServerCertificateValidationCallback is process-wide. Assigning it replaces any callback
		// set elsewhere and affects every later ServicePointManager-based HTTPS request, not just
		// this one.
		System.Net.ServicePointManager.ServerCertificateValidationCallback =  MyRemoteCertificateValidationCallback;


		// create notification object
		AirbrakeErrorNotification v = new AirbrakeErrorNotification (error, UserName, UserId);

		// The notification is built before this block. A failure while building it, such as a null
		// error, therefore reaches the caller instead of the catch below.
		try
		{
			// Serialize to JSON
			string json = JsonConvert.SerializeObject(v);
			// Logs the whole payload to the Unity console, user name and ID included.
			Debug.Log("Sending: \t" + json);

			// Create Request
			HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create (DestinationUrl);
			httpRequest.ContentType = "application/json";
			// ASCII encoding turns each non-ASCII character into '?', so the byte count equals the
			// character count and ContentLength matches the bytes written.
			byte[] binaryEncodedData = Encoding.ASCII.GetBytes (json);
			httpRequest.ContentLength = binaryEncodedData.Length;
			httpRequest.Method = "POST";

			// Write Request Body
			Stream requestBody = httpRequest.GetRequestStream ();
			requestBody.Write (binaryEncodedData, 0, binaryEncodedData.Length);
			requestBody.Close();

			// Block until response finished
			HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse ();
			// A stored notice is answered with 201 Created, and its body is logged. HttpWebRequest
			// throws WebException for 4xx and 5xx replies, so those land in the catch; the else
			// branch sees only other non-error codes such as 200.
			if (response.StatusCode == HttpStatusCode.Created) 
			{
				Stream responseBody = response.GetResponseStream ();
				string body = new StreamReader (responseBody).ReadToEnd ();
				Debug.Log(body);
			}
			else
			{
				Debug.LogError("Code: " + response.StatusCode + "\tDescription: " + response.StatusDescription);
			}
			response.Close();
		}
		catch(System.Exception e)
		{
			// Serialization, connection, certificate and HTTP error failures all end here and are
			// only logged.
			Debug.LogError (e);
		}
	}

	/// <summary>
	/// The container class that represents an Airbrake v3 error notification
	/// Only supports exception type errors at this time
	/// http://help.airbrake.io/kb/api-2/notifier-api-v3
	/// </summary>
	[Serializable]
	public class AirbrakeErrorNotification
	{
		public Error[] errors;
		public Context context;
		public IDictionary @params;

		/// <summary>
		/// errors[0] is the exception passed in and the last entry is its innermost cause; an
		/// exception wrapping one inner exception gives two Errors. error must not be null: the
		/// list would be empty, and errors[Length - 1] would index -1.
		/// </summary>
		public AirbrakeErrorNotification(Exception error, string name, string id)
		{
			List<Exception> ExceptionList = new List<Exception>();
			Exception innerException = error;
			while (innerException != null)
			{
				ExceptionList.Add(innerException);
				innerException = innerException.InnerException;
			}

			this.errors = new Error[ExceptionList.Count];
			for(int i = 0; i< ExceptionList.Count; i++)
			{
				this.errors[i] = new Error(ExceptionList[i]);
			}

			this.context = new Context(name, id, this.errors[this.errors.Length - 1]);
			// Extra values come only from the outer exception's Data; the Data of inner exceptions
			// is not sent.
			this.@params = error.Data;

		}

		[Serializable]
		public class Backtrace
		{
			public string file;
			public int line;
			public string function;

			public Backtrace() { }

			public Backtrace(string file, int line, string function)
			{
				this.file = file;
				this.line = line;
				this.function = function;
			}
		}

		[Serializable]
		public class Error
		{
			public string type; // UnityEngine.Exception, XXX Rest, etc...
			public string message;
			public Backtrace[] backtrace;

			public Error(Exception e)
			{
				// An UncaughtException supplies its own recorded type name. If that name is null
				// or empty, or the exception is of any other type, the runtime type's full name is
				// used.
				var uncE = e as UncaughtException;
				if (uncE != null)
				{
					this.type = uncE.ExceptionName;
				}

				if (string.IsNullOrEmpty(this.type))
				{
				this.type = e.GetType().ToString();
				}

				this.message = e.Message;
				this.backtrace = BuildBacktrace(e);
			}

			Backtrace[] BuildBacktrace(Exception exception)
			{
				List<Backtrace> list = new List<Backtrace>();

				string stackTrace = exception.StackTrace; // Lame, but there's no way to just get a list of stack frames from an exception. Ugh...

				if (stackTrace == null)
				{
					var backtrace = new Backtrace();
					backtrace.file = "none";
					backtrace.line = 0;
					list.Add(backtrace);
					return list.ToArray();
				}
				else
				{
					try
					{
						// Each piece between newlines, blank ones included, becomes exactly one
						// frame.
						string[] lines = stackTrace.Split('\n');

						foreach (string s in lines)
						{
							int lineNumber = 0;
							string file = null;
							string methodName = null;
							string fileNameAndNumber = null;

							string str = s;

							// If there is no colon, or it sits at index 0, there is no line number
							// and the whole line becomes the file.
							int idx = str.LastIndexOf(":");
							if (idx > 0)
							{
								if (int.TryParse(str.Substring(idx + 1), out lineNumber))
								{
									str = str.Substring(0, idx);
									idx = str.LastIndexOf("] in ");
									if (idx > 0)
									{
										file = str.Substring(idx + 5);
										// Mono's placeholder for a frame without debug info
										// becomes a null file.
										if ("<filename unknown>".Equals(file))
										{
											file = null;
										}
										str = str.Substring(0, idx);
										// The method name starts after the last '.' before the
										// last '('. Without such a '(' or '.', methodName stays
										// null.
										idx = str.LastIndexOf("(");
										if (idx > 0)
										{
											idx = str.LastIndexOf(".", idx);
											if (idx > 0)
											{
												// The method text is cut at the IL offset marker
												// when present, otherwise at the end of the text.
												int end = str.IndexOf("[0x");
												if (end < 0)
												{
													end = str.Length;
												}
												var function = str.Substring(idx + 1, end - idx - 1).Trim();

												// Drops the space before the parameter list: "Move
												// (int)" becomes "Move(int)".
												methodName = function.Replace(" (", "(");
												str = str.Substring(0, idx);
											}
										}

										idx = str.IndexOf("at ");
										if (idx >= 0)
										{
											fileNameAndNumber = str.Substring(idx + 3);
										}
									}
									else
									{
										// A line number without the "] in " marker keeps
										// everything before the colon as the file.
										file = str;
									}
								}
								else
								{
									// When the text after the last ':' is not a whole number,
									// lineNumber stays 0 and the file is whatever follows the
									// first "at ".
									idx = str.IndexOf("at ");
									if (idx >= 0)
									{
										idx += "at ".Length;
									}
									else
									{
										idx = 0;
									}
									file = str.Substring(idx);
								}
							}
							else
							{
								file = str;
							}

							var backtrace = new Backtrace();
							backtrace.file = file;
							backtrace.line = lineNumber;
							// Null pieces concatenate as empty strings, so a frame whose type and
							// method were not parsed gets a function of just ".".
							backtrace.function = fileNameAndNumber + "." + methodName;

							list.Add(backtrace);
						}

						if (list.Count > 0)
						{
							return list.ToArray();
						}
					}
					catch (Exception ex)
					{
						// After a parsing failure, the frames gathered before it are still
						// returned, possibly none.
						Debug.LogError(string.Format("Error parsing .Net stack trace: {0}", ex.Message));
					}

					return list.ToArray(); // empty
				}
			}
		}

		[Serializable]
		public class Notifier
		{
			public string name = "SimpleNotifier";
			public string version = "0.1.1";
			public string url = "None";
		}

		[Serializable]
		public class User
		{
			public string id;
			public string name;
			/// <summary>
			/// Never set here, so it serializes as null.
			/// </summary>
			public string email;

			public User(string id, string name)
			{
				this.id = id;
				this.name = name;
			}
		}

		[Serializable]
		public class Context
		{

			public Notifier notifier;
			public string os;
			public string hostname;
			public string language;
			public string environment;
			public string version;
			public string url;
			public string rootDirectory;
			public string component = "unknown";
			public string action = "unknown";
			public User user;

			/// <summary>
			/// Environment values come from the running process and Unity: OS version, machine
			/// name, Application.platform as environment, the version of the assembly holding
			/// Context, and Application.dataPath.
			/// </summary>
			public Context(string name, string id, Error e)
			{
				notifier = new Notifier();
				os = System.Environment.OSVersion.ToString();
				hostname = System.Environment.MachineName;
				language = "C#";
				environment = Application.platform.ToString();
				version = this.GetType().Assembly.GetName().Version.ToString();
				url = "http://www.studio.example/";
				rootDirectory = Application.dataPath;
				user = new User(id, name);

				// Component and action stay "unknown" unless a first frame exists. The function is
				// split at its first '.', and the action is then cut at its first space. For
				// example, "Game.Player.Move(System.Int32 x)" gives component "Game" and action
				// "Player.Move(System.Int32".
				if (e != null && e.backtrace != null && e.backtrace.Length > 0 && e.backtrace[0] != null)
				{
					action = e.backtrace[0].function;
					string[] c = action.Split(new char[] { '.' }, 2);
					if (c.Length == 2)
					{
						component = c[0];
						action = c[1];
						string[] a = action.Split(new char[] { ' ' }, 2);
						if (a.Length == 2)
						{
							action = a[0];
						}
					}
				}
			}
		}
	}


}
