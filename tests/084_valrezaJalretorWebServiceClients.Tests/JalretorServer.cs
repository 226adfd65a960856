using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using Ninject;
using valreza.AF.Common.IoC_Kernel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.Jalretor.WebServiceClients.Tests
{
    // Answers the calls of a service interface through one delegate; unanswered calls give the return type's default.
    internal class ServiceFake<T> : RealProxy
    {
        private readonly Func<string, object[], object> _answer;
        public ServiceFake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static void Bind(Func<string, object[], object> answer) => Kernel.Instance.Rebind<T>().ToConstant((T)new ServiceFake<T>(answer).GetTransparentProxy());
    }

    // The Jalretor server on 127.0.0.1: its asmx SOAP services (one answer body per method) and the archive's REST upload.
    internal sealed class JalretorServer : IDisposable
    {
        private const string Ns = "http://jalretor-software/webservices/";
        private readonly HttpListener _listener = new HttpListener();
        public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        public readonly Dictionary<string, int> Statuses = new Dictionary<string, int>();
        public readonly List<KeyValuePair<string, string>> Requests = new List<KeyValuePair<string, string>>();
        public string Root { get; }

        public JalretorServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/services/";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string RequestOf(string method) => Requests.Find(r => r.Key == method).Value;

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var soapAction = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                string key = soapAction.Length > 0 ? soapAction.Substring(soapAction.LastIndexOf('/') + 1) : context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery;
                lock (Requests) Requests.Add(new KeyValuePair<string, string>(key, soapAction.Length > 0 ? body : body + "|" + context.Request.Headers["Authorization"]));
                string answer = Answers.ContainsKey(key) ? Answers[key] : "";
                if (Statuses.ContainsKey(key)) context.Response.StatusCode = Statuses[key];
                byte[] data;
                if (soapAction.Length > 0)
                {
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    data = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><"
                        + key + "Response xmlns=\"" + Ns + "\">" + answer + "</" + key + "Response></soap:Body></soap:Envelope>");
                }
                else
                {
                    context.Response.ContentType = "application/json";
                    data = Encoding.UTF8.GetBytes(answer.Length > 0 ? answer : "{}");
                }
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
