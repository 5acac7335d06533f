using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace RalleRex.DalnerixEDI
{
    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "EDIWebServiceSoap", Namespace = "http://www.dalnerix.com/")]
    public class EDIWebService : SoapHttpClientProtocol
    {

        private SendOrPostCallback SendOperationCompleted;

        private SendOrPostCallback ListPBOperationCompleted;

        private SendOrPostCallback ListPBExOperationCompleted;

        private SendOrPostCallback ListMBOperationCompleted;

        private SendOrPostCallback ListMBExOperationCompleted;

        private SendOrPostCallback ReceiveOperationCompleted;

        private SendOrPostCallback RelationshipsOperationCompleted;

        private SendOrPostCallback ChangeDocumentStatusOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public EDIWebService()
        {
            this.Url = global::RalleRex.Properties.Settings.Default.RalleRex_DalnerixEDI_EDIWebService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true))
            {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true)
                            && (this.useDefaultCredentialsSetExplicitly == false))
                            && (this.IsLocalFileSystemWebService(value) == false)))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <remarks/>
        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event SendCompletedEventHandler SendCompleted;

        /// <remarks/>
        public event ListPBCompletedEventHandler ListPBCompleted;

        /// <remarks/>
        public event ListPBExCompletedEventHandler ListPBExCompleted;

        /// <remarks/>
        public event ListMBCompletedEventHandler ListMBCompleted;

        /// <remarks/>
        public event ListMBExCompletedEventHandler ListMBExCompleted;

        /// <remarks/>
        public event ReceiveCompletedEventHandler ReceiveCompleted;

        /// <remarks/>
        public event RelationshipsCompletedEventHandler RelationshipsCompleted;

        /// <remarks/>
        public event ChangeDocumentStatusCompletedEventHandler ChangeDocumentStatusCompleted;

        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/Send", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes Send(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string ControlNumber, string DocumentContent, int Timeout)
        {
            object[] results = this.Invoke("Send", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    ControlNumber,
                    DocumentContent,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void SendAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string ControlNumber, string DocumentContent, int Timeout)
        {
            this.SendAsync(Name, Password, PartnerIln, DocumentType, DocumentVersion, DocumentStandard, DocumentTest, ControlNumber, DocumentContent, Timeout, null);
        }
        
        /// <remarks/>
        public void SendAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string ControlNumber, string DocumentContent, int Timeout, object userState)
        {
            if ((this.SendOperationCompleted == null))
            {
                this.SendOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendOperationCompleted);
            }
            this.InvokeAsync("Send", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    ControlNumber,
                    DocumentContent,
                    Timeout}, this.SendOperationCompleted, userState);
        }
        
        private void OnSendOperationCompleted(object arg)
        {
            if ((this.SendCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendCompleted(this, new SendCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/ListPB", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes ListPB(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, int Timeout)
        {
            object[] results = this.Invoke("ListPB", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ListPBAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, int Timeout)
        {
            this.ListPBAsync(Name, Password, PartnerIln, DocumentType, DocumentVersion, DocumentStandard, DocumentTest, DateFrom, DateTo, ItemFrom, ItemTo, Timeout, null);
        }
        
        /// <remarks/>
        public void ListPBAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, int Timeout, object userState)
        {
            if ((this.ListPBOperationCompleted == null))
            {
                this.ListPBOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListPBOperationCompleted);
            }
            this.InvokeAsync("ListPB", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    Timeout}, this.ListPBOperationCompleted, userState);
        }
        
        private void OnListPBOperationCompleted(object arg)
        {
            if ((this.ListPBCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListPBCompleted(this, new ListPBCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/ListPBEx", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes ListPBEx(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string OrderBy, int Timeout)
        {
            object[] results = this.Invoke("ListPBEx", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    OrderBy,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ListPBExAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string OrderBy, int Timeout)
        {
            this.ListPBExAsync(Name, Password, PartnerIln, DocumentType, DocumentVersion, DocumentStandard, DocumentTest, DateFrom, DateTo, ItemFrom, ItemTo, OrderBy, Timeout, null);
        }
        
        /// <remarks/>
        public void ListPBExAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string OrderBy, int Timeout, object userState)
        {
            if ((this.ListPBExOperationCompleted == null))
            {
                this.ListPBExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListPBExOperationCompleted);
            }
            this.InvokeAsync("ListPBEx", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    OrderBy,
                    Timeout}, this.ListPBExOperationCompleted, userState);
        }
        
        private void OnListPBExOperationCompleted(object arg)
        {
            if ((this.ListPBExCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListPBExCompleted(this, new ListPBExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/ListMB", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes ListMB(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DocumentStatus, int Timeout)
        {
            object[] results = this.Invoke("ListMB", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DocumentStatus,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ListMBAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DocumentStatus, int Timeout)
        {
            this.ListMBAsync(Name, Password, PartnerIln, DocumentType, DocumentVersion, DocumentStandard, DocumentTest, DocumentStatus, Timeout, null);
        }
        
        /// <remarks/>
        public void ListMBAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DocumentStatus, int Timeout, object userState)
        {
            if ((this.ListMBOperationCompleted == null))
            {
                this.ListMBOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListMBOperationCompleted);
            }
            this.InvokeAsync("ListMB", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DocumentStatus,
                    Timeout}, this.ListMBOperationCompleted, userState);
        }
        
        private void OnListMBOperationCompleted(object arg)
        {
            if ((this.ListMBCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListMBCompleted(this, new ListMBCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/ListMBEx", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes ListMBEx(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string DocumentStatus, int Timeout)
        {
            object[] results = this.Invoke("ListMBEx", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    DocumentStatus,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ListMBExAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string DocumentStatus, int Timeout)
        {
            this.ListMBExAsync(Name, Password, PartnerIln, DocumentType, DocumentVersion, DocumentStandard, DocumentTest, DateFrom, DateTo, ItemFrom, ItemTo, DocumentStatus, Timeout, null);
        }
        
        /// <remarks/>
        public void ListMBExAsync(string Name, string Password, string PartnerIln, string DocumentType, string DocumentVersion, string DocumentStandard, string DocumentTest, string DateFrom, string DateTo, string ItemFrom, string ItemTo, string DocumentStatus, int Timeout, object userState)
        {
            if ((this.ListMBExOperationCompleted == null))
            {
                this.ListMBExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnListMBExOperationCompleted);
            }
            this.InvokeAsync("ListMBEx", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    DocumentVersion,
                    DocumentStandard,
                    DocumentTest,
                    DateFrom,
                    DateTo,
                    ItemFrom,
                    ItemTo,
                    DocumentStatus,
                    Timeout}, this.ListMBExOperationCompleted, userState);
        }
        
        private void OnListMBExOperationCompleted(object arg)
        {
            if ((this.ListMBExCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ListMBExCompleted(this, new ListMBExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/Receive", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes Receive(string Name, string Password, string PartnerIln, string DocumentType, string TrackingId, string DocumentStandard, string ChangeDocumentStatus, int Timeout)
        {
            object[] results = this.Invoke("Receive", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    TrackingId,
                    DocumentStandard,
                    ChangeDocumentStatus,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ReceiveAsync(string Name, string Password, string PartnerIln, string DocumentType, string TrackingId, string DocumentStandard, string ChangeDocumentStatus, int Timeout)
        {
            this.ReceiveAsync(Name, Password, PartnerIln, DocumentType, TrackingId, DocumentStandard, ChangeDocumentStatus, Timeout, null);
        }
        
        /// <remarks/>
        public void ReceiveAsync(string Name, string Password, string PartnerIln, string DocumentType, string TrackingId, string DocumentStandard, string ChangeDocumentStatus, int Timeout, object userState)
        {
            if ((this.ReceiveOperationCompleted == null))
            {
                this.ReceiveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReceiveOperationCompleted);
            }
            this.InvokeAsync("Receive", new object[] {
                    Name,
                    Password,
                    PartnerIln,
                    DocumentType,
                    TrackingId,
                    DocumentStandard,
                    ChangeDocumentStatus,
                    Timeout}, this.ReceiveOperationCompleted, userState);
        }
        
        private void OnReceiveOperationCompleted(object arg)
        {
            if ((this.ReceiveCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReceiveCompleted(this, new ReceiveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/Relationships", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes Relationships(string Name, string Password, int Timeout)
        {
            object[] results = this.Invoke("Relationships", new object[] {
                    Name,
                    Password,
                    Timeout});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void RelationshipsAsync(string Name, string Password, int Timeout)
        {
            this.RelationshipsAsync(Name, Password, Timeout, null);
        }
        
        /// <remarks/>
        public void RelationshipsAsync(string Name, string Password, int Timeout, object userState)
        {
            if ((this.RelationshipsOperationCompleted == null))
            {
                this.RelationshipsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRelationshipsOperationCompleted);
            }
            this.InvokeAsync("Relationships", new object[] {
                    Name,
                    Password,
                    Timeout}, this.RelationshipsOperationCompleted, userState);
        }
        
        private void OnRelationshipsOperationCompleted(object arg)
        {
            if ((this.RelationshipsCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RelationshipsCompleted(this, new RelationshipsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://www.dalnerix.com/ChangeDocumentStatus", RequestNamespace = "http://www.dalnerix.com/", ResponseNamespace = "http://www.dalnerix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public RetRes ChangeDocumentStatus(string Name, string Password, string TrackingId, string Status)
        {
            object[] results = this.Invoke("ChangeDocumentStatus", new object[] {
                    Name,
                    Password,
                    TrackingId,
                    Status});
            return ((RetRes)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeDocumentStatusAsync(string Name, string Password, string TrackingId, string Status)
        {
            this.ChangeDocumentStatusAsync(Name, Password, TrackingId, Status, null);
        }
        
        /// <remarks/>
        public void ChangeDocumentStatusAsync(string Name, string Password, string TrackingId, string Status, object userState)
        {
            if ((this.ChangeDocumentStatusOperationCompleted == null))
            {
                this.ChangeDocumentStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeDocumentStatusOperationCompleted);
            }
            this.InvokeAsync("ChangeDocumentStatus", new object[] {
                    Name,
                    Password,
                    TrackingId,
                    Status}, this.ChangeDocumentStatusOperationCompleted, userState);
        }
        
        private void OnChangeDocumentStatusOperationCompleted(object arg)
        {
            if ((this.ChangeDocumentStatusCompleted != null))
            {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeDocumentStatusCompleted(this, new ChangeDocumentStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url)
        {
            if (((url == null) 
                        || (url == string.Empty)))
            {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0)))
            {
                return true;
            }
            return false;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.dalnerix.com/")]
    public class RetRes
    {

        private string resField;

        private string cntField;

        /// <remarks/>
        public string Res
        {
            get
            {
                return this.resField;
            }
            set
            {
                this.resField = value;
            }
        }

        /// <remarks/>
        public string Cnt
        {
            get
            {
                return this.cntField;
            }
            set
            {
                this.cntField = value;
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class SendCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal SendCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ListPBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListPBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ListPBExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListPBExCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ListMBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListMBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ListMBExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ListMBExCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ReceiveCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ReceiveCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class RelationshipsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal RelationshipsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    [GeneratedCode("System.Web.Services", "4.8.4084.0")]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class ChangeDocumentStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private object[] results;

        internal ChangeDocumentStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState)
        {
            this.results = results;
        }

        /// <remarks/>
        public RetRes Result
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((RetRes)(this.results[0]));
            }
        }
    }
}
