/*
 * Stands in for Visual Studio 2010's automation object (ProgID VisualStudio.DTE.10.0), which can't be had here.
 * Creating it yields a DTE that answers every EnvDTE member the toolbox installer calls (Windows.Item,
 * Window.Object/Activate, ToolBox.ToolBoxTabs.Item, ToolBoxTab.Activate, ExecuteCommand, Quit) and records
 * each call on standard output as "VisualStudio.DTE.10.0: Member(arguments)".
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Services;

namespace VisualStudio
{
    [ProgId("VisualStudio.DTE.10.0"), Automation]
    public class DTE : ContextBoundObject
    {
    }

    /// <summary>Creates the automation object as a proxy that answers for every EnvDTE interface.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AutomationAttribute : ProxyAttribute
    {
        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            return (MarshalByRefObject)new Automation().GetTransparentProxy();
        }
    }

    /// <summary>Records each call; members returning an object return another such proxy, the rest nothing.</summary>
    class Automation : RealProxy, IRemotingTypeInfo
    {
        public Automation() : base(typeof(MarshalByRefObject)) { }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o) { return true; }

        public override IMessage Invoke(IMessage msg)
        {
            if (msg is IConstructionCallMessage)
                return EnterpriseServicesHelper.CreateConstructionReturnMessage((IConstructionCallMessage)msg, (MarshalByRefObject)GetTransparentProxy());
            var call = (IMethodCallMessage)msg;
            Console.WriteLine("VisualStudio.DTE.10.0: {0}({1})", call.MethodName, string.Join(", ", call.Args));
            var returns = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = returns.IsInterface || returns == typeof(object) ? new Automation().GetTransparentProxy() : null;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
