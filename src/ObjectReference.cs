/// <summary>
/// Holds four float edge values (left, top, right and bottom), which the constructor sets together;
/// each has its own getter and setter. Nothing checks that left ≤ right or top ≤ bottom.
/// </summary>
internal sealed class ObjectReference{

    public ObjectReference(float left, float top, float right, float bottom){
        SetLeft(left);
        SetTop(top);
        SetRight(right);
        SetBottom(bottom);
    }
    private float left;
    private float top;
    private float right;
    private float bottom;

    public float GetLeft(){ return left; }
    public void SetLeft(float val) { left = val; }
    public float GetTop(){ return top; }
    public void SetTop(float val) { top = val; }
    public float GetRight(){ return right; }
    public void SetRight(float val) { right = val; }
    public float GetBottom(){ return bottom; }
    public void SetBottom(float val) { bottom = val; }
}
