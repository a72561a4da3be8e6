/*
 * Keeps a stack of reusable objects built by the given factory: the constructor pre-fills count of
 * them, Add and push return objects, and Get and pop hand one out, building a new one when empty.
 */
using System.Collections.Generic;

public class xObjectPool<T> where T : class
{
    public delegate T Func();
    Func create_fn;
    Stack<T> objects;
    
    public xObjectPool(int count, Func fn)
    {
        create_fn = fn;
        objects = new Stack<T>(count);

        alloc(count);
    }

    void alloc()
    {
        alloc(1);
    }

    void alloc(int count)
    {
        for (int i=0; i<count; i++)
            objects.Push(create_fn());
    }

    public void Add(T obj)
    {
        push(obj);
    }

    public void push(T obj)
    {
        objects.Push(obj);
    }

    public T Get()
    {
        return pop();
    }

    public T pop()
    {
        if(objects.Count <= 0)
        {
            alloc();
        }

        return objects.Pop();
    }
}
