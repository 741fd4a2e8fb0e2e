/// <summary>
/// Holds four float edge values, left, top, right and bottom, all set by the constructor. Each can
/// then be read or replaced on its own through plain getters and setters, with no validation or
/// unit applied.
/// </summary>
internal sealed class Margins
{
    float m_left;
    float m_top;
    float m_right;
    float m_bottom;

    public Margins(float left, float top, float right, float bottom)
    {
        SetLeft(left);
        SetTop(top);
        SetRight(right);
        SetBottom(bottom);
    }

    public float GetLeft()
        => m_left;

    public void SetLeft(float a)
        => m_left = a;

    public float GetTop()
        => m_top;

    public void SetTop(float a)
        => m_top = a;

    public float GetRight()
        => m_right;

    public void SetRight(float a)
        => m_right = a;

    public float GetBottom()
        => m_bottom;

    public void SetBottom(float a)
        => m_bottom = a;
}
