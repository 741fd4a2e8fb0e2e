/*
 * Turns a formula string into one node of an expression tree, then computes its value. The
 * constructor tests the string in a fixed order (number, pi-wrapped condition, binary expression,
 * leading-minus negation) and treats anything else as a variable. Evaluate walks the tree against
 * an array of values indexed like argumentNames. IsValidFormula runs a similar check without
 * building nodes and passes the errors list to the child validators.
 */
using System;
using System.Collections.Generic;

internal sealed class FormulaTerm : ParameterizedFunction
{
	private FormulaTerm.TermKind kind;
	private BinaryExpression binaryChild;
	private ConditionExpression unaryChild;
	public FormulaTerm InnerNode;
	/// <summary>
	/// Returns true on the first test that passes. Here negation is tried before
	/// BinaryExpression.IsValid, while the constructor tries binary first. For "pia&gt;bpi" (length
	/// 7), Substring(2, 3) passes "a&gt;b" to ConditionExpression.IsValid.
	/// </summary>
	public static bool IsValidFormula(string formula, string[] argumentNames, List<string> errors)
	{
		double num;
		if (double.TryParse(formula, out num))
		{
			return true;
		}
		if (formula.Length >= 4 && formula.StartsWith("pi") && formula.EndsWith("pi") && ConditionExpression.IsValid(formula.Substring(2, formula.Length - 4), argumentNames, errors))
		{
			return true;
		}
		if (formula.StartsWith("-") && FormulaTerm.IsValidFormula(formula.Substring(1, formula.Length - 1), argumentNames, errors))
		{
			return true;
		}
		if (BinaryExpression.IsValid(formula, argumentNames, errors))
		{
			return true;
		}
		return FormulaTerm.IsArgumentName(formula, argumentNames);
	}
	private static bool IsArgumentName(string name, string[] argumentNames)
	{
		foreach (string b in argumentNames)
		{
			if (name == b)
			{
				return true;
			}
		}
		return false;
	}
	public FormulaTerm.TermKind GetKind()
	{
		return this.kind;
	}
	public void SetKind(FormulaTerm.TermKind value)
	{
		this.kind = value;
	}
	public BinaryExpression GetBinaryChild()
	{
		return this.binaryChild;
	}
	public void SetBinaryChild(BinaryExpression value)
	{
		this.binaryChild = value;
	}
	public ConditionExpression GetUnaryChild()
	{
		return this.unaryChild;
	}
	public void SetUnaryChild(ConditionExpression value)
	{
		this.unaryChild = value;
	}
	/// <summary>
	/// Dispatches on the kind chosen by the constructor. A Number re-parses its name, which the
	/// constructor set to the whole formula string.
	/// </summary>
	public override double Evaluate(double[] values)
	{
		if (this.GetKind() == FormulaTerm.TermKind.Number)
		{
			return double.Parse(this.GetName());
		}
		if (this.GetKind() == FormulaTerm.TermKind.Condition)
		{
			return this.GetUnaryChild().Evaluate(values);
		}
		if (this.GetKind() == FormulaTerm.TermKind.Binary)
		{
			return this.GetBinaryChild().Evaluate(values);
		}
		if (this.GetKind() == FormulaTerm.TermKind.Negation)
		{
			return -this.InnerNode.Evaluate(values);
		}
		// A Variable takes its value from the position of its name in argumentNames: name "y" with
		// names {"x","y"} returns values[1]. With no match the index stays -1.
		int num = -1;
		for (int i = 0; i < this.GetArgumentNames().Length; i++)
		{
			if (this.GetArgumentNames()[i] == this.GetName())
			{
				num = i;
				break;
			}
		}
		return values[num];
	}
	/// <summary>
	/// Order matters here. "-2" parses as a Number before the minus test, and any string that
	/// BinaryExpression.IsValid accepts (errors passed as null) becomes Binary before Negation is
	/// considered.
	/// </summary>
	public FormulaTerm(string formula, string[] argumentNames, ParameterizedFunction parent) : base(formula, argumentNames, parent)
	{
		this.SetName(formula);
		double num;
		if (double.TryParse(formula, out num))
		{
			this.SetKind(FormulaTerm.TermKind.Number);
			return;
		}
		if (formula.Length >= 4 && formula.StartsWith("pi") && formula.EndsWith("pi"))
		{
			this.SetKind(FormulaTerm.TermKind.Condition);
			this.SetUnaryChild(new ConditionExpression(formula.Substring(2, formula.Length - 4), argumentNames, this));
			return;
		}
		if (BinaryExpression.IsValid(formula, argumentNames, null))
		{
			this.SetKind(FormulaTerm.TermKind.Binary);
			this.SetBinaryChild(new BinaryExpression(formula, argumentNames, this));
			return;
		}
		if (formula.StartsWith("-"))
		{
			this.SetKind(FormulaTerm.TermKind.Negation);
			// Strips one leading minus and recurses, so "--x" nests two Negation nodes around a
			// Variable.
			this.InnerNode = new FormulaTerm(formula.Substring(1, formula.Length - 1), argumentNames, this);
			return;
		}
		// Anything left over becomes a Variable without being checked against argumentNames here.
		this.SetKind(FormulaTerm.TermKind.Variable);
	}
	public enum TermKind
	{
		Number,
		Binary,
		Negation,
		Condition,
		Variable
	}
}
