using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Threading;

namespace DrameTec
{
	/// <summary>
	/// alriLia enables asynchronous requests from client-side to
	/// invoke and execute server-side methods.
	/// </summary>
	public class alriLia : System.Web.UI.Page, IAJAX
	{
		private bool _updateAllPanels = true;
		internal Callback InternalCallback
		{
			get
			{
				return callback;
			}
		}

		internal ArrayList updatePanels = new ArrayList();
        private object third = null;
        internal bool IsScriptRegistered = false;
		private Hashtable registeredScripts = new Hashtable();

		public override void RegisterClientScriptBlock(string key, string script)
		{
			this.HandleScriptRegistration(key, script, false);
		}

		public override void RegisterStartupScript(string key, string script)
		{
			this.HandleScriptRegistration(key, script, true);
		}

		/// <summary>
		/// Registers an input type="Hidden" element based on the fileld name and initial value
		/// </summary>
		/// <param name="hiddenFieldName">Field name</param>
		/// <param name="hiddenFieldInitialValue">Value</param>
		public override void RegisterHiddenField(string hiddenFieldName, string hiddenFieldInitialValue)
		{
			if(!IsCallback)
			{
				if(!registeredScripts.ContainsKey("hiddenfield_" + hiddenFieldName))
					registeredScripts.Add("hiddenfield_" + hiddenFieldName, null);

				ClientScript.RegisterHiddenField(hiddenFieldName, hiddenFieldInitialValue);
			}
			else
			{
				ScriptResponse scriptResp = this.GetNewScriptResponse(false);
				scriptResp.WriteResponse(hiddenFieldInitialValue);

				if(!registeredScripts.ContainsKey("hiddenfield_" + hiddenFieldName))
					scriptResp.WriteScript("ob_post_createHiddenField(\"" + hiddenFieldName + "\", response.content);");
				else
					scriptResp.WriteScript("try{document.getElementById(\"" + hiddenFieldName + "\").value = response.content;}catch(e){}");
			}

		}

		private void HandleScriptRegistration(string key, string script, bool AtStartUp)
		{
			if(!IsCallback)
			{
				if(!registeredScripts.ContainsKey(key))
					registeredScripts.Add(key, null);

				if(AtStartUp)
					ClientScript.RegisterStartupScript(this.GetType(), key, script);
				else
					ClientScript.RegisterClientScriptBlock(this.GetType(), key, script);
			}
			else
			{
                
				script = script.Replace("\r\n", "").Replace("\t", "").Replace("\r", "").Replace("\n", "");

				if(script.Length > 0)
				{
					object[] tc = this.parseForElements(script, true, false);
					ArrayList scriptsToInclude = (ArrayList) tc[1];

					if(scriptsToInclude.Count > 0)
					{
						if(registeredScripts.ContainsKey(key) && !(((object[])(scriptsToInclude[0]))[0].ToString() == "t" && ((string[])((object[])(scriptsToInclude[0]))[1])[2].Length > 0))
							return;
					}

					ScriptResponse scriptResp = this.GetNewScriptResponse(AtStartUp);
					scriptResp.WriteResponse(tc);

					if(AtStartUp)
						scriptResp.WriteScript("ob_post_addContentToPageSection(response.content,\"body\",req_id)");
					else
						scriptResp.WriteScript("ob_post_addContentToPageSection(response.content,\"head\",req_id)");
				}
			}
		}

		protected override void SavePageStateToPersistenceMedium(object viewState)
		{
			/**
			 * If EnableCallbackViewState = True and the request is a non-callback request then 
			 * generate a new __viewstateId
			 */
			if(this.EnableCallbackViewState && !this.IsCallback && !this.IsPostBack)
				__viewstateId = "__viewState_" + Guid.NewGuid().ToString();

			/**
			 * This callback/postback request will have a __viewstate_id associated if the request was a callback or a postback to a page with ViewState object in its session,
			 * so store it into the cache for later use (only for callbacks if the __viewstateId is not null)
			 */
			if((this.__viewstateId != null && this.__viewstateId.Length > 0) && viewState != null)
			{
				if(this.IsCallback && viewState is Triplet)
				{
					if(((Triplet)viewState).Third is ArrayList && this.third is ArrayList)
						((ArrayList)((Triplet)viewState).Third).AddRange((ArrayList)this.third);
					else
						((Triplet)viewState).Third = this.third;
				}
                
					this.Page.Cache.Add(this.__viewstateId, viewState, null, System.Web.Caching.Cache.NoAbsoluteExpiration, ((System.Web.Configuration.SessionStateSection)System.Web.Configuration.WebConfigurationManager.GetSection("system.web/sessionState")).Timeout, System.Web.Caching.CacheItemPriority.Normal, null);

				ExecOnLoad("ob_post_setPageViewStateId(\"" + __viewstateId + "\")");
			}
			
			if(!this.IsCallback)
			{
				base.SavePageStateToPersistenceMedium(viewState);
			}
		}

		protected override object LoadPageStateFromPersistenceMedium()
		{
			if(this.IsCallback || (this.IsPostBack && this.__viewstateId != null))
			{
				object toReturn = null;

				if(this.__viewstateId != null && this.__viewstateId.StartsWith("__viewState_"))
				{
					toReturn = this.Page.Cache.Get(this.__viewstateId);

					if(this.IsCallback && toReturn is Triplet)
					{
						this.third = ((Triplet)toReturn).Third;
						((Triplet)toReturn).Third = null;
					}

					this.Page.Cache.Remove(this.__viewstateId);
				}

				return toReturn;
			}
			else
				return base.LoadPageStateFromPersistenceMedium();
		}

		protected override System.Collections.Specialized.NameValueCollection DeterminePostBackMode()
		{
			if (this.IsCallback)
			{
				return this.Request.Form;
			}
			else
			{
				return base.DeterminePostBackMode();
			}
		}

        /// <summary>
        /// Gets or sets the parameters of the last UpdatePanel or UpdateAllPanels call.
        /// </summary>
        public Hashtable UpdatePanelParams { get; set; }

		protected override void OnInit(EventArgs e)
		{
			if (!new ScriptManagerHelper(this).IsInAsyncCallback)
			{
				//begin callback

                //add a validate event to not allow postbacks for non-callbacks requests
                Response.Cache.AddValidationCallback(Validate, null);

                //clear scripts and files stored in ClientManager
                this.ClientManager.Scripts.Clear();
                this.ClientManager.ScriptFiles.Clear();
                this.ClientManager.StyleFiles.Clear();

                callback = new Callback(this);

				if(this.Request.Params["getScript"] != null) 
				{
					this.Response.ContentType = "text/javascript";
					this.Response.Cache.SetCacheability(HttpCacheability.Public);
					this.Response.Write(callback.readScriptFromResource());
					this.Response.End();
				}

				base.OnInit(e);

				this.InitializeComponent();
            
				if(this.IsCallback && callback.Values["__VIEWSTATE_ID"] != null)
				{
					this.__viewstateId = callback.Values["__VIEWSTATE_ID"].ToString();
					callback.Values.Remove("__VIEWSTATE_ID");
				}
				else if(this.IsPostBack && this.Page.Request.Form["__VIEWSTATE_ID"] != null && this.Page.Request.Form["__VIEWSTATE_ID"].StartsWith("__viewState_"))
				{
					this.__viewstateId = this.Page.Request.Form["__VIEWSTATE_ID"];
				}

				if(callback.Event == "ViewStateTouchCache")
				{
					this.SavePageStateToPersistenceMedium(this.LoadPageStateFromPersistenceMedium());
					callback.WriteResponse(true);
				}
				else
				{
					if(this.IsCallback)
					{
						this.registeredScripts = this.ViewState[Request.RawUrl] != null ? (Hashtable)this.ViewState[Request.RawUrl] : new Hashtable();
					}

					//check if postback should update panel. no-op if not using panels
					OnInitUpdateOnPostback();
				}
			}
			else
			{
				//normal page flow
				base.OnInit(e);
			}
		}

		/// <summary>
		/// Marks the request as valid only if the client script is requested.
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="data">Data</param>
		/// <param name="status">Validation status</param>
		public void Validate(HttpContext context, object data, ref HttpValidationStatus status)
		{
			if (context.Request.QueryString["getScript"] != null)
			{
                status = HttpValidationStatus.Valid;
			}
            else
            {
                status = HttpValidationStatus.Invalid;
            }
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.LoadCallbackData);
		}

		private void LoadCallbackData(object sender, System.EventArgs e)
		{
			try
			{
				if (new ScriptManagerHelper(this).IsInAsyncCallback)
				{
					return;
				}

				if (callback.Event == null || callback.Event.Length == 0)
					return;

				string panelId = string.Empty;

				if(callback.Event == "UpdatePanel" && callback.Values.Contains("panelId"))
					panelId = callback.Values["panelId"].ToString();
				else if (!this.IsFormPost)
				{
					//extract other csrf token if none available thorugh the panel id, like from OnInitUpdateOnPostback
					if (callback.Values["CSRFCheck"] != null)
					{
						panelId = callback.Values["CSRFCheck"].ToString();
						callback.Values.Remove("CSRFCheck");
					}
				}

				if (this.AllowCSRFCheck && (Request.Cookies["OBPostCookie" + panelId] == null || !PostCookie(panelId).Equals(Request.Cookies["OBPostCookie" + panelId].Value)))
				{
					throw new CSRFException();
				}

				 
				//check if an UpdatePanel event was called
				bool canInvokeMethod = false;
				bool canInvokePageMethod = false;
				if(callback.Event == "UpdatePanelOnPostback" && callback.Values.Count > 0)
				{
					canInvokeMethod = true;
					canInvokePageMethod = true;
				}

				//find the method to call thorugh reflection
				if(callback.Event == "UpdatePanel" || callback.Event == "UpdateAllPanels")
				{
					UpdatePanelParams = new Hashtable(callback.Values);
					
                    foreach (String key in UpdatePanelParams.Keys)
                    {
						if (key != "panelId" && key != "containerId")
							callback.Values.Remove(key);
                    }
				}

                
				MethodInfo[] ms = this.GetType().GetMethods();

				for(int i = 0; i < ms.Length; i++)
				{
					if(ms[i].Name == callback.Event && IsCallableMethod(ms[i], typeof(System.Web.UI.Page)))
					{
						canInvokeMethod = true;
                    
						ParameterInfo[] ps = ms[i].GetParameters();
						object[] p = new object[ps.Length];

						if(ps.Length >= callback.Values.Count)
						{
							int j= 0;
                    
							for(int k=0; k < ps.Length; k++)
							{
							
								if(callback.Values.Contains(ps[k].Name))
								{
									try
									{
										if (callback.Values[ps[k].Name] == null && ps[k].ParameterType == typeof(object))
										{
											p[k] = null;
										}
										else 
										{
											TypeConverter conv = TypeDescriptor.GetConverter(callback.Values[ps[k].Name].GetType());
											if (ps[k].ParameterType.IsInterface)
											{
												//handle interfaces
												p[k] = callback.Values[ps[k].Name];
											}
											else if(conv.CanConvertTo(ps[k].ParameterType)) 
											{
												//handle object
												p[k] = conv.ConvertTo(callback.Values[ps[k].Name], ps[k].ParameterType);
											}
											else 
											{
												//handle normal type conversion
												p[k] = System.Convert.ChangeType(callback.Values[ps[k].Name], ps[k].ParameterType);
											}
										}
									}
									catch(Exception ex)
									{
										throw new InvalidCastException(ex.Message + " \\r\\nParameter '" + ps[k].Name + "' should be " + ps[k].ParameterType.Name + ".");
									}

									j++;
								}
							}

							if(j == callback.Values.Count)
							{
								canInvokePageMethod = true;
								_updateAllPanels = false;
								object r = ms[i].Invoke(this, p);
                        
								if(r != null)
									callback.Write(r);

								break;
							}
						}
					}
				}

				if(!canInvokeMethod)
				{
					if(this.Master != null)
					{

						MethodInfo[] mastermethods = this.Master.GetType().GetMethods();

						for(int i = 0; i < mastermethods.Length; i++)
						{
							if(mastermethods[i].Name == callback.Event && IsCallableMethod(mastermethods[i], typeof(System.Web.UI.MasterPage)))
							{
								canInvokeMethod = true; 

								ParameterInfo[] ps = mastermethods[i].GetParameters();
								object[] p = new object[ps.Length];

								if(ps.Length >= callback.Values.Count)
								{
									int j= 0;
                    
									for(int k=0; k < ps.Length; k++)
									{
							
										if(callback.Values.Contains(ps[k].Name))
										{
											try
											{
												if (callback.Values[ps[k].Name] == null && ps[k].ParameterType == typeof(object))
												{
													p[k] = null;
												}
												else 
												{
													TypeConverter conv = TypeDescriptor.GetConverter(callback.Values[ps[k].Name].GetType());
													if (ps[k].ParameterType.IsInterface)
													{
														//handle interfaces
														p[k] = callback.Values[ps[k].Name];
													}
													else if(conv.CanConvertTo(ps[k].ParameterType)) 
													{
														//handle object
														p[k] = conv.ConvertTo(callback.Values[ps[k].Name], ps[k].ParameterType);
													}
													else 
													{
														//handle normal type conversion
														p[k] = System.Convert.ChangeType(callback.Values[ps[k].Name], ps[k].ParameterType);
													}
												}
											}
											catch(Exception ex)
											{
												throw new InvalidCastException(ex.Message + " \\r\\nParameter '" + ps[k].Name + "' should be " + ps[k].ParameterType.Name + ".");
											}

											j++;
										}
									}

									if(j == callback.Values.Count)
									{
										canInvokePageMethod = true;
										_updateAllPanels = false;
										object r = mastermethods[i].Invoke(this.Master, p);
                        
										if(r != null)
											callback.Write(r);

										break;
									}
								}
							}
						}
					}
				}

				if(!canInvokeMethod)
					throw new NotImplementedException("Could not find a method named '" + callback.Event + "'.");

				if(!canInvokePageMethod)
					throw new NotImplementedException("Could not find a method named '" + callback.Event + "' with the specified parameters.");
			}
			catch(NotImplementedException ex)
			{
				this.ThrowException("ServerMethodNotImplemented", ex.Message);
			}
			catch(System.Reflection.TargetInvocationException ex)
			{
				if(ex.InnerException.GetType().Name != "ThreadAbortException")
					this.ThrowException(ex.InnerException.GetType().Name, ex.InnerException.Message);
			}
			catch (CSRFException)
			{
				this.ThrowException("CSRFException", "Invalid Callback! CSRF Attack!");
			}
			catch(Exception ex)
			{
				this.ThrowException(ex);
			}
		}

		private static bool IsCallableMethod(MethodInfo method, Type frameworkBaseType)
		{
			return !method.IsSpecialName
				&& method.DeclaringType != null
				&& !method.DeclaringType.IsAssignableFrom(frameworkBaseType);
		}

		/// <summary>
		/// Exits the page processing and returns the response to the client
		/// </summary>
		public void EndResponse()
		{
			if(!this.IsCallback)
				Response.End();
			else
				callback.WriteResponse(true);
		}

		/// <summary>
		/// Redirects a client to another URL. The current page continue to execute without a postback.
		/// </summary>
		/// <param name="url">The URL to redirected to.</param>
		public void Redirect(string url)
		{
			this.Redirect(url, false);
		}

		/// <summary>
		/// Redirects a client to another URL and can end the current response.
		/// </summary>
		/// <param name="url">The URL to redirect to.</param>
		/// <param name="endResponse">The endResponse.</param>
		public void Redirect(string url, bool endResponse)
		{
			if(!this.IsCallback)
				Response.Redirect(url, endResponse);
			else
			{
				this.callback.ClearScriptResponses();
				this.callback.GetNewScriptResponse(false);
				this.callback.GetNewScriptResponse(false);
				this.callback.Write(url);
				this.callback.WriteScriptOnBeforeLoad("document.location.href=response.content;response.allowReturn=false;");
				if(endResponse)
					callback.WriteResponse(true);
			}
		}
        
		private void RegisterCustomScripts()
		{
			string script = "window.ob_ScriptToRegister = function(){";

			foreach (string s in ClientManager.Scripts.Values)
			{
				script = script + s + ";";
			}
			script += "}";
			ExecOnLoad(script);
            
			if (ClientManager.ScriptFiles.Values.Count > 0)
			{
				foreach (string key in ClientManager.ScriptFiles.Keys)
				{
					this.ExecOnLoad("ob_post.register_script('" + key + "', '" + this.ClientManager.ScriptFiles[key].ToString() + "');");
				}
			}

			if (ClientManager.StyleFiles.Values.Count > 0)
			{
				foreach (string key in ClientManager.StyleFiles.Keys)
				{
					this.ExecOnLoad("ob_post.register_style('" + key + "', '" + this.ClientManager.StyleFiles[key].ToString() + "');");
				}
			}
		}

		/// <summary>
		/// If the request is a callback then:
		///		1. Renders the page by calling the base.Render(writer) method.
		///		2. Raise the RegisterCustomScripts method.
		///		3. Call the RenderControl method of the Callback object.
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{
			if (new ScriptManagerHelper(this).IsInAsyncCallback)
			{
				base.Render(writer);
			}
			else if(this.IsCallback)
			{
				if (callback.ResponseEnded)
					return;

				base.Render(writer);

				this.RegisterCustomScripts();

				if(this.IsCallback)
				{
					callback.RenderControl(writer);
				}
			}
			else
			{
				/*
				if cuurently not a callback but will beceome one in the future, we must render the callback js code into a string buffer.
				we will then add it to the page header, or if we have ScriptPlaceHolder defined we will add it to the ScriptPlaceHolder
				so it will be loaded when requests on callbacks will take place per se
				*/
				StringWriter sw = new StringWriter();
				HtmlTextWriter tw = new HtmlTextWriter(sw);
				string content = "";
				
				if (!this.IsCallback)
				{
					this.callback.RenderControl(tw);
					tw.Flush();
					content = sw.ToString();
					sw = new StringWriter();
					tw = new HtmlTextWriter(sw);
				}

                //render the control for object js code
				if(this.ScriptPlaceHolder == null)
				{
					if (content != "")
					{
						HtmlGenericControl script = new HtmlGenericControl("AJAXPageScript");
						script.InnerHtml = content;

						try
						{
							this.Page.Header.Controls.Add(script);
						}
						catch(NullReferenceException)
						{
							throw new Exception("Add the runat=\"server\" attribute to your head section: <head runat=\"server\">");
						}
					}
				}
				else
				{
					this.ScriptPlaceHolder.Text = content;
				}

				base.Render(writer);

                //add to registered scripts in Custom Page Scripts
                this.RegisterCustomScripts();

				callback.RenderOnLoadScript(writer);

				/*
				store registered scripts, styles, scriptFiles, etc, in this.registeredScripts,
				so in the next request only the missing sriptrs, styles, scriptsFiles will ba added to the page
				*/
				this.ViewState[Request.RawUrl] = this.registeredScripts;
			}
		}

		public object[] parseForElements(string content, bool replace, bool addPlaceHolders)
		{
			ArrayList tc = new ArrayList();

			Regex regex = new Regex("((?<head><(?<type>((script)|(style)))[^>]*?>)(?<content>.*?)</\\2>)|(?<head><(?<type>link)[^>]*?>)", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			foreach(Match match in regex.Matches(content))
			{
				switch(match.Groups["type"].Value.ToLower().Trim())
				{
					case "script":
						string script = match.Groups["content"].Value;
						string src = new Regex("src\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string language = new Regex("language\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
                        
						tc.Add(new object[] { "t", new string[] { language, src, script } });

						break;
					case "style":
						string style = match.Groups["content"].Value;
						string type = new Regex("type\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string media = new Regex("media\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string title = new Regex("title\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
                        
						tc.Add(new object[] { "s", new string[] { type, media, title, style } });

						break;
					case "link":
						string linktype = new Regex("type\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string rel = new Regex("rel\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string ltitle = new Regex("title\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string href = new Regex("href\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
						string display = new Regex("display\\s*?=\\s*?((\"|')?)(?<value>[^\\1>]+?)(\\1)(\\s|>)", RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(match.Groups["head"].Value).Groups["value"].Value;
                        
						tc.Add(new object[] { "l", new string[] { linktype, rel, ltitle, href, display } });

						break;
				}
			}

			if(replace)
				content = regex.Replace(content, (addPlaceHolders? "<span id=\"obpb_${type}\"></span>" : ""));

			return new object[] { content, tc };
		}


		/// <summary>
		/// Executes a Javascript before all the other client Javascript executes on the page.
		/// </summary>
		/// <param name="script">The Javascript to execute.</param>
		public void ExecBeforeLoad(string script)
		{
			callback.WriteScriptOnBeforeLoad(script);

		}

		/// <summary>
		/// Executes a Javascript on the client at the end of the generated response.
		/// </summary>
		/// <param name="script">The Javascript to execute.</param>
		public void ExecOnLoad(string script)
		{
			callback.WriteScriptOnLoad(script, true);
		}

		/// <summary>
		/// Creates a new response section and returns its ScriptResponse object reference.
		/// </summary>
		/// <param name="keepLast">If set to true then the last ScriptResponse is kept.</param>
		/// <returns>A ScriptResponse object.</returns>
		public ScriptResponse GetNewScriptResponse(bool keepLast)
		{
			return callback.GetNewScriptResponse(keepLast);
		}
        
		private void ThrowException(string ExceptionType, string ExceptionMessage)
		{
			this.callback.ThrowException(ExceptionType, ExceptionMessage.Replace("\"", "\\\""));
		}

		private void ThrowException(Exception ex)
		{
			this.callback.ThrowException(ex.GetType().Name, ex.Message.Replace("\"", "\\\""));
		}

		/// <summary>
		/// Script placeholder
		/// </summary>
		private Literal _scriptPlaceHolder = null;
		/// <summary>
		/// Gets or sets the ScriptPlaceHolder.
		/// If not specified the script will be added to the
		/// head section of the page
		/// </summary>
		/// <value>The placeholder literal.</value>
		public Literal ScriptPlaceHolder
		{
			get
			{
				return _scriptPlaceHolder;
			}
			set
			{
				_scriptPlaceHolder = value;
			}
		}

		/// <summary>
		/// Gets or sets the request timeout in milliseconds.
		/// </summary>
		/// <value>The request timeout in milliseconds.</value>
		public int RequestTimeoutMilliseconds
		{
			get
			{
				object value = this.ViewState["RequestTimeoutMilliseconds"];
				return value != null ? (int)this.ViewState["RequestTimeoutMilliseconds"] : 120000;
			}
			set
			{
				this.ViewState["RequestTimeoutMilliseconds"] = value;
			}
		}

		/// <summary>
		/// Specifies whether the request is a callback request.
		/// </summary>
		public bool IsCallback
		{
			get
			{
				return this.Request.Headers["OBPostReq"] != null && this.Request.Headers["OBPostReq"] == "true";
			}
		}

		/// <summary>
		/// Gets or sets whether callbacks are checked against cross-site request forgery.
		/// </summary>
		public bool AllowCSRFCheck
		{
			get
			{
				object value = this.ViewState["AllowCSRFCheck"];
				return value != null ? (bool)this.ViewState["AllowCSRFCheck"] : false;
			}
			set
			{
				this.ViewState["AllowCSRFCheck"] = value;
			}
		}

		public bool IsUpdateAllPanels
		{
			get
			{
				return _updateAllPanels;
			}
		}

		public bool IsSyncCallback
		{
			get
			{
				return this.Request.Headers["OBPostSync"] != null && this.Request.Headers["OBPostSync"] == "true";
			}
		}

        /// <summary>
        /// Specifies whether the request is a form post request.
        /// </summary>
		public bool IsFormPost
		{
			get
			{
				return this.Request.Headers["OBPostFormReq"] != null && this.Request.Headers["OBPostFormReq"] == "true";
			}
		}
        
        /// <summary>
        /// Return the Node from header of request
        /// </summary>
		public string PostCookie(string nameAddOn)
		{
			return this.Request.Headers["OBPostCookie" + nameAddOn] != null ?
                this.Request.Headers["OBPostCookie" + nameAddOn] : "NoHeaderCookieAvailable";
		}

		/// <summary>
		/// Get a form's Form.Request.QueryString["ob_post_callbackPanelId"];
		/// </summary>
		public string PostFormCallbackPanelId
		{
			get { return this.Page.Request["ob_post_callbackPanelId"] != null ? this.Page.Request["ob_post_callbackPanelId"].ToString() : null; }
		}

		/// <summary>
		/// Gets or sets whether the ViewState is used during callbacks.
		/// </summary>
		public bool EnableCallbackViewState
		{
			get
			{
				return this.ViewState["EnableCallbackViewState"] != null ? (bool)this.ViewState["EnableCallbackViewState"] : false;
			}
			set
			{
				this.ViewState["EnableCallbackViewState"] = value;
			}
		}

		[DefaultValue(false)]
		[Description("Specifies whether exceptions should be thrown at client side if there are errors.")]
		public bool ThrowExceptionsAtClient
		{
			get
			{

				object exceptionsCapability = this.ViewState["ThrowExceptionsAtClient"];
				if (exceptionsCapability == null)
					return false; //default
				else
					return ((bool)exceptionsCapability);
			}
			set
			{
				this.ViewState["ThrowExceptionsAtClient"] = value;
			}
		}

		[DefaultValue(true)]
		[Description("Specifies whether alerts should be shown at client side if there are errors.")]
		public bool ShowErrorsAtClient
		{
			get
			{
				object exceptionsCapability = this.ViewState["ShowErrorsAtClient"];
				if (exceptionsCapability == null)
					return true; //default
				else
					return ((bool)exceptionsCapability);
			}
			set
			{
				this.ViewState["ShowErrorsAtClient"] = value;
			}
		}

		[Description("The default page to send data to if none specified as argument to ob_post.post method.")]
		public string ServerFileName
		{
			get
			{
                string serverFileName = (string)this.ViewState["ServerFileName"];
                if (serverFileName == null)
                {
                    try
                    {
                        return Request.RawUrl.Substring(Request.RawUrl.IndexOf(Request.Path.Substring(Request.Path.LastIndexOf("/") + 1)));
                    }
                    catch
                    {
                        return GetType().Name + ".aspx";
                    }
                }
                else
                    return serverFileName;
			}
			set
			{
                this.ViewState["ServerFileName"] = value;
			}
		}

        internal string ServerFileNameNoParams
        {
            get
            {
                try
                {
                    return Request.Path.Substring(Request.Path.LastIndexOf("/") + 1);
                }
                catch
                {
                    return GetType().Name + ".aspx";
                }
            }
        }

        /// <summary>
        /// Gets the current version for the alriLia control.
        /// </summary>
        [Browsable(false)]
        public string ComponentVersion
        {
            get
            {
                return "1." + Constants.version_year.ToString() + "." + Constants.version_month.ToString() + "." + Constants.version_number.ToString();
            }
        }

        /// <summary>
        /// Specifies whether the page contains a server form.
        /// </summary>
        public bool ContainsServerForm
        {
            get
            {
                bool result = false;

                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl is HtmlForm)
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }
        }

		#region [- Callback Panels Support -]

		/// <summary>
		/// Force the update of a CallbackPanel's content as result of a callback or postback.
		/// </summary>
		/// <param name="panelId">The panel's ID to be updated.</param>
		public void UpdatePanel(string panelId)
		{
			CallbackPanel panel = this.FindPanel(panelId, this);
			if (panel != null)
				panel.Update();
		}

		/// <summary>
		/// Force the update of a CallbackPanel's content as result of a callback or postback.
		/// </summary>
		/// <param name="panelId">The panel's ID to be updated.</param>
		/// <param name="containerId">The container's ID where to render panel's content.</param>
		public void UpdatePanel(string panelId, string containerId)
		{
			CallbackPanel panel = this.FindPanel(panelId, this);
			if (panel != null)
				panel.UpdateIn(containerId);
		}

		/// <summary>
		/// Force the update of all CallbackPanels as result of a callback or postback.
		/// </summary>
		public void UpdateAllPanels()
		{
			this._updateAllPanels = true;
			this.UpdatePanelsInContainer(this);
		}

		private void UpdatePanelsInContainer(Control container)
		{
			foreach (Control ctrl in container.Controls)
			{
				if (ctrl is CallbackPanel)
					((CallbackPanel)ctrl).Update();

				UpdatePanelsInContainer(ctrl);
			}
		}

		private CallbackPanel FindPanel(string panelId, Control container)
		{
			CallbackPanel panel = null;

			foreach (Control ctrl in container.Controls)
			{
				if (ctrl is CallbackPanel && ((ctrl.ID == panelId) || (ctrl.ClientID == panelId)))
					return (CallbackPanel)ctrl;

				panel = FindPanel(panelId, ctrl);
				if (panel != null)
					return panel;
			}

			return null;
		}
		#endregion

		/// <summary>
		/// Show an alert with a message at client.
		/// </summary>
		/// <param name="text">Message text.</param>
		public void ShowAlert(string text)
		{
			this.callback.WriteScriptOnBeforeLoad("alert(\"" + text.Replace("\"", "\\\"") + "\")");
		}

		public void SetValue(string controlId, string value)
		{
			this.callback.WriteScriptOnBeforeLoad("ob_post_setValue(\"" + controlId.Replace("\"", "") + "\", \"" + value.Replace("\"", "\\\"") + "\")");
		}

		/// <summary>
		/// Open's a window at client having the specified URL and no extra options.
		/// </summary>
		/// <param name="url">The window destination.</param>
		public void OpenWindow(string url)
		{
			this.OpenWindow(url, null, null, null);
		}

		/// <summary>
		/// Open's a window at client having the specified URL and name.
		/// </summary>
		/// <param name="url">The window destination.</param>
		/// <param name="name">The window's name.</param>
		public void OpenWindow(object url, object name)
		{
			this.OpenWindow(url, name, null, null);
		}

		/// <summary>
		/// Open's a window at client having the specified URL, name and extraOptions.
		/// </summary>
		/// <param name="url">The window destination.</param>
		/// <param name="name">The window's name.</param>
		/// <param name="extraOptions">The windonw's extra options. i.e. width, height</param>
		public void OpenWindow(object url, object name, object extraOptions)
		{
			this.OpenWindow(url, name, extraOptions, null);
		}

		/// <summary>
		/// Open's a window at client having the specified URL, name, extraOptions and replaceHistory.
		/// </summary>
		/// <param name="url">The window destination.</param>
		/// <param name="name">The window's name.</param>
		/// <param name="extraOptions">The windonw's extra options. i.e. width, height</param>
		/// <param name="replaceHistory">Specifies whether the window should replace or not the page on history.</param>
		public void OpenWindow(object url, object name, object extraOptions, object replaceHistory)
		{
			string parameters = "\"" + (url != null ? url.ToString().Replace("\"", "") : "") + "\", ";
			parameters += "\"" + (name != null && name.ToString().Length > 0? name.ToString().Replace("\"", "") : "") + "\", ";
			parameters += "\"" + (extraOptions != null && extraOptions.ToString().Length > 0 ? extraOptions.ToString().Replace("\"", "") : "") + "\"";
			parameters += replaceHistory != null && replaceHistory is bool ? ", " + replaceHistory.ToString().ToLower() : "";

			this.callback.WriteScriptOnBeforeLoad("var win=window.open(" + parameters + ");if(win!=null){try{win.focus();}catch(e){}}else alert(\"The window could not be opened. If you have any pop-up blocker active, try deactivating it.\");");
		}

		/// <summary>
		/// Show a client-side confirmation dialog and then calls a server method if the choice was to confirm.
		/// </summary>
		/// <param name="text">Confirmation dialog's text.</param>
		/// <param name="methodToCall">Method to be call if the user chose to confirm.</param>
		public void ShowConfirmationDialog(string text, string methodToCall)
		{
			this.ShowConfirmationDialog(text, methodToCall, new Hashtable());
		}

		/// <summary>
		/// Show a client-side confirmation dialog and then calls a server method if the choice was to confirm. You can also pass extra paramters with the call.
		/// </summary>
		/// <param name="text">Confirmation dialog's text.</param>
		/// <param name="methodToCall">Method to be call if the user chose to confirm.</param>
		public void ShowConfirmationDialog(string text, string methodToCall, Hashtable extraParameters)
		{
			this.callback.Write(extraParameters);
			this.callback.WriteScriptOnBeforeLoad("ob_post.AddParam(\"response\", window.confirm(\"" + (text != null ? text.Replace("\"", "\\\"") : text) + "\"));for(key in response.content){ob_post.AddParam(key, response.content[key])};ob_post.post(null, \"" + methodToCall.Replace("\"", "") + "\", response.funcToExec);response.allowReturn=false;");
			
			this.EndResponse();
		}

		/// <summary>
		/// Create a client-side timer which calls the specified function at an interval.
		/// </summary>
		/// <param name="id">Timer's unique identifier.</param>
		/// <param name="functionToCall">Specifies the client-side function to call when the timer interval has elapsed. This function will be called continually until the CancelTimer method is called. The function specified does not accept any parameters.</param>
		/// <param name="interval">Specifies the interval the timer uses to call the code specified by the functionToCall parameter.</param>
		public void CreateTimer(string id, string functionToCall, int interval)
		{
			string timer = "ob_post_createTimer(\"" + id.Replace("\"", "\\\"") + "\",\"" + functionToCall.Replace("\"", "\\\"") + "\", " + interval + ")";

			if(this.IsCallback)
				this.ExecBeforeLoad(timer);
			else
				this.ExecOnLoad(timer);
		}

		/// <summary>
		/// Create a client-side timer which calls the specified function at an interval.
		/// </summary>
		/// <param name="id">Timer's unique identifier.</param>
		/// <param name="serverFunctionToCall">Function text to be executed when the timer interval has elapsed. This function will be called continually until the CancelTimer method is called. The function specified does not accept any parameters.</param>
		/// <param name="interval">Specifies the interval the timer uses to call the code specified by the functionToCall parameter.</param>
		public void CreateTimer(string id, string serverFunctionToCall, string clientFunctionToCall, int interval)
		{
			if(clientFunctionToCall == null)
				clientFunctionToCall = "function(){}";

			string timer = "ob_post_createTimer(\"" + id.Replace("\"", "\\\"") + "\",\"ob_post.post(null, '" + serverFunctionToCall.Replace("\"", "\\\"").Replace("'", "\\'") + "'," + clientFunctionToCall.Replace("\"", "\\\"") + ")\", " + interval + ")";

			if(this.IsCallback)
				this.ExecBeforeLoad(timer);
			else
				this.ExecOnLoad(timer);
		}

		/// <summary>
		/// Stops a timer.
		/// </summary>
		/// <param name="id">Timer's unique identifier.</param>
		public void CancelTimer(string id)
		{
			string cancelTimer = "ob_post_cancelTimer(\"" + id.Replace("\"", "\\\"") + "\")";
			if(this.IsCallback)
				this.ExecBeforeLoad(cancelTimer);
			else
				this.ExecOnLoad(cancelTimer);
		}

		/// <summary>
		/// Updates the specified CallbackPanel as result of a postback.
		/// </summary>
		/// <param name="callbackPanelId">The panel's ID to be updated.</param>
		public void UpdatePanelOnPostback(string callbackPanelId)
		{
			this.UpdatePanel(callbackPanelId);
		}

        /// <summary>
        /// If its a regular non-callback request and the page is going to be updated using a panel reference, call its update method so that it invokes the callback methdo which will have the desired effect : )
        /// </summary>
		private void OnInitUpdateOnPostback()
		{
			//check if a postback request was performed for the panels to be updated
			if (callback.Event == "UpdatePanelOnPostback")
			{
                object[] p = { this.PostFormCallbackPanelId };

                object r = this.GetType().InvokeMember(callback.Event, BindingFlags.InvokeMethod, null, this, p);

                if (r != null)
                    callback.Write(r);
			}
		}

		private Callback callback;
		private string __viewstateId;

		#region [- ClientManager -]

		/// <summary>
		/// Gets an instance of the ClientManager object
		/// </summary>
		ClientManager _ClientManager;
		internal ClientManager ClientManager
		{
			get
			{
				if (_ClientManager == null)
					_ClientManager = new ClientManager();

				return _ClientManager;
			}

		}

		/// <summary>
		/// Registers the script by adding it to the collaction, the first overload argument will indicate the collection ID
		/// If a script already exists in the collection with the same ID it will be overwritten.
		/// Thisease you if you use a controlID as part of the ID.
		/// Please note that the second overload does not accept the script tags around, so just plain text
		/// </summary>
		/// <param name="ScriptKey">A script key or ID that is being used as the key into the collection.</param>
		/// <param name="Script">A script that will be used in the collection.</param>
		public void RegisterScript(string ScriptKey, string Script)
		{
			this.ClientManager.RegisterScript(ScriptKey, Script);
		}

		/// <summary>
		/// Registers a script file that is to be included on the page. Script file is added to the Scripts collection with a specified iD
		/// </summary>
		/// <param name="ScriptFileKey">the collection ID</param>
		/// <param name="ScriptFilePath">the file path of the script being included ot be included on a page</param>
		public void RegisterScriptFile(string ScriptFileKey, string ScriptFilePath)
		{
			this.ClientManager.RegisterScriptFile(ScriptFileKey, ScriptFilePath);
		}

		/// <summary>
		/// Registers a style file that is to be included on the page. Style file is added to the Styles collection with a specified iD
		/// </summary>
		/// <param name="StyleFileKey">the collection ID</param>
		/// <param name="StyleFilePath">the file path of the style being included ot be included on a page</param>
		public void RegisterStyleFile(string StyleFileKey, string StyleFilePath)
		{
			this.ClientManager.RegisterStyleFile(StyleFileKey, StyleFilePath);
		}

		#endregion //Registering scripts
	}
}
