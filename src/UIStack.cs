/*
 * A list-backed stack of UI objects whose top is the last element. Pop and Peek return null
 * instead of throwing when it is empty. Remove takes out the first match counted from the bottom,
 * wherever it sits.
 */
using System;
using System.Collections.Generic;

/// <summary> 
/// UI界面栈
/// </summary> 
public class UIStack<T> where T : class
{
    private List<T> stack;

    public UIStack()
    {
        stack = new List<T>();
    }

    public int Count
    {
        get { return this.stack.Count; }
    }

    public void Push(T t)
    {
        this.stack.Add(t);
    }

    public T Pop()
    {
        if (this.stack.Count > 0)
        {
            int index = this.stack.Count - 1;
            T t = this.stack[index];
            this.stack.RemoveAt(index);
            return t;
        }
        return null;
    }

    public T Peek()
    {
        if (this.stack.Count > 0)
        {
            return this.stack[this.stack.Count - 1];
        }
        return null;
    }

    public bool Contains(T t)
    {
        return this.stack.Contains(t);
    }

    public bool Remove(T t) {
        return this.stack.Remove(t);
    }

    public void Clear() {
        this.stack.Clear();
    }
}
