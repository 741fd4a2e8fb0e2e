/// <summary>
/// The Assign overloads match the IValueReader read methods type for type. Adding a type on one
/// side without the other leaves that type readable but not assignable, or the reverse.
/// </summary>
public interface IValueSetter
{
	/// <summary>
	/// AssignShort is a separate member beside Assign(short), so the two may be implemented
	/// differently.
	/// </summary>
	void AssignShort( short value );
	void Assign<T>( System.Collections.Generic.List<T>? value ) where T : IModelProvider;
	void Assign<T>( T? value ) where T : IModelProvider;
	void Assign( FCore.objects.FSupportGeometryType value );
	void Assign( System.Collections.Generic.List<System.Guid>? value );
	void Assign( System.Collections.Generic.List<int>? value );
	void Assign( System.Collections.Generic.List<System.Collections.Generic.List<Bounds>?>? value );
	void Assign( System.Collections.Generic.Dictionary<float, System.Collections.Generic.List<System.Collections.Generic.List<PointPair>>>? value );
	void Assign( System.Collections.Generic.SortedDictionary<float, System.Collections.Generic.List<Vector2[]>?>? value );
	void Assign( int[]? value );
	void Assign( byte[]? value );
	void Assign( float[]? value );
	void Assign( double[]? value );
	void Assign( string? value );
	void Assign( System.Guid value );
	void Assign( System.Drawing.Color value );
	void Assign( SkiaSharp.SKColor value );
	void Assign( Triangle2[]? value );
	void Assign( BoundsRect[]? value );
	void Assign( Vector3[]? value );
	void Assign( Vector2[]? value );
	void Assign( bool value );
	void Assign( int value );
	void Assign( short value );
	void Assign( byte value );
	void Assign( float value );
	void Assign( double value );
	void Assign( uint value );
	void Assign( long value );
	void Assign( Vector2 value );
	void Assign( Vector3 value );
	void Assign( Vector4 value );
	void Assign( Matrix2x2 value );
	void Assign( Matrix3x3 value );
	void Assign( Matrix4 value );
	void Assign( BoundingBox value );
}
