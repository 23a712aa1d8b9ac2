/*
 * Wraps a 2D integer grid, storing the given array reference without copying it.
 */
using UnityEngine;

public class BMatrix
{
    int[,] matrix;
    public BMatrix() { }
    public BMatrix(int[,] matrix)
    {
        this.matrix = matrix;
    }
    public void setMatrix(int[,] matrix)
    {
        this.matrix = matrix;
    }
    public int[,] getMatrix()
    {
        return matrix;
    }

}
