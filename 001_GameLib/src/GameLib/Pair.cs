/*
 * Holds two values of possibly different types, set in the constructor and exposed only through
 * read-only Left and Right.
 */
namespace GameLib {
  public class Pair<T1, T2> {
    private T1 mLeft;
    private T2 mRight;

    public T1 Left { 
      get { 
        return mLeft; 
      } 
    }

    public T2 Right { 
      get { 
        return mRight; 
      } 
    }

    public Pair(T1 left, T2 right) {
      mLeft = left;
      mRight = right;
    }
  }
}
