/*
 * Holds a mathematical expression block whose content is a plain string rather than RichText. The
 * Never condition writes it even when null.
 */
using System;

namespace Telegram.Bot.Types
{
    internal class RichBlockMathematicalExpression : RichBlock
    {
        public override Telegram.Bot.Types.Enums.RichBlockType Type => Enums.RichBlockType.MathematicalExpression;

        string _expression;
        [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.Never)]
        public string Expression
        {
            get => _expression;
            set => _expression = value;
        }
    }
}
