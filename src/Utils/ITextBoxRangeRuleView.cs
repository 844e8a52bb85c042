namespace JALLATIX.EIVS.CoreService.Utils
{
    /// <summary>
    /// Sets the inclusive integer range the text box input must fall in.
    /// </summary>
    public interface ITextBoxRangeRuleView
    {
        /// <summary>
        /// 设置用户需要验证的两个字符串之间数字格
        /// 式是否正确,使用setTextBoxRule函数验证
        /// 用户输入是否正确；
        /// </summary>
        /// <param name="minValue">合法范围的最小值</param>
        /// <param name="maxValue">合法范围的最大值</param>
        void SetTextBoxRangeRule(int minValue, int maxValue);
    }

}
