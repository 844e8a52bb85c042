namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Checks targetValue against regex; desc describes the rule to the user.
    /// </summary>
    public interface ITextBoxsRegexRuleView
    {
        /// <summary>
        /// 设置输入规则参数
        /// </summary>
        /// <param name="targetValue">需验证的字符串；</param>
        /// <param name="regex">匹配表达式；</param>
        /// <param name="desc">输入规则；</param>
        void SetTextBoxRegexRule(string targetValue, string regex, string desc, string param=null,bool canBeNull=false);
    }
}
