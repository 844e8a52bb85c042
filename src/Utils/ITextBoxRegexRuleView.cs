namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Sets a regex rule for input; canBeNull allows empty input.
    /// </summary>
    public interface ITextBoxRegexRuleView
    {
        /// <summary>
        /// 设置输入规则参数
        /// </summary>
        /// <param name="regex">匹配表达式；</param>
        /// <param name="desc">输入规则；</param>
        void SetTextBoxRegexRule(string regex, string desc, string param=null,bool canBeNull=false);
    }
}
