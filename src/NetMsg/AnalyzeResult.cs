/*
 * Analysis outcomes: Succ (0) or not enough diamonds.
 */
namespace NetMsg {
    public enum AnalyzeResult {
        Succ,          //解析成功
        NeedMoreDiamon //钻石不够
    }
}
