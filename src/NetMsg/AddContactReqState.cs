namespace NetMsg {
    /// <summary>
    /// Stage of a contact request.
    /// </summary>
    public enum AddContactReqState {
        ReqSend,     //请求发送
        ReqReceive,  //请求接收到
        ReqAccept,   //请求被接受
        Refuse,      //拒绝请求
        BeRefused,   //自己请求被拒绝
    }
}
