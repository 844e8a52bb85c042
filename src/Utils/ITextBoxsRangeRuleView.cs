namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Checks that targetValue is a number within minValue and maxValue.
    /// </summary>
    public interface ITextBoxsRangeRuleView
    {
        /// <summary>
        /// 设置用户需要验证的两个字符串之间数字格
        /// 式是否正确,使用setTextBoxRule函数验证
        /// 用户输入是否正确；
        /// </summary>
        /// <param name="targetValue">需要范围验证的文本</param>
        /// <param name="minValue">合法范围的最小值</param>
        /// <param name="maxValue">合法范围的最大值</param>
        void SetTextBoxRangeRule(string targetValue, double minValue, double maxValue);
    }
}
